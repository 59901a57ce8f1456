/*
 * Turns an Electroserver EsObject that carries a login event into the matching LoginEvent
 * subclass. buildLoginEvent reads a type byte under key "a", switches on it and hands the same
 * object to one private builder. Each builder reads only the fields for its own event type.
 * Because an object carries a single event type, the MappingConstants keys reuse the same short
 * letters across types.
 */
using Electrotank.Electroserver5.Api;
using System.Collections.Generic;
using com.branevia.platform;

public class EsObjectToLoginEventMapper {

  public EsObjectToLoginEventMapper () {

  }//C'tor

  /// <summary>
  /// Returns null for a null object and for any type byte not listed, which includes 0 (LoginEvent)
  /// and values above 6. Example: a type byte of 3 matches LoginStartedEvent and goes to
  /// buildLoginStartedEvent.
  /// </summary>
  public static LoginEvent buildLoginEvent (EsObject p_loginEventData) {
    if (p_loginEventData == null) {
      return null;//Early exit
    }//if
    switch ( p_loginEventData.getByte(MappingConstants.LOGIN_EVENT_TYPE) ) {
      case (byte) LoginEventType.LoginResetProfileEvent:
      return buildLoginResetProfileEvent(p_loginEventData);
      case (byte) LoginEventType.LoginResultEvent:
      return buildLoginResultEvent(p_loginEventData);
      case (byte) LoginEventType.LoginStartedEvent:
      return buildLoginStartedEvent(p_loginEventData);
      case (byte) LoginEventType.LoginStepEvent:
      return buildLoginStepEvent(p_loginEventData);
      case (byte) LoginEventType.LoginPositionUpdateEvent:
      return buildPositionUpdateEvent(p_loginEventData);
      case (byte) LoginEventType.LoginDailyBonusEvent:
      return buildDailyBonusEvent(p_loginEventData);
      default:
      return null;
    }//switch
  }//buildLoginEvent

  /// <summary>
  /// Pairs the currency type array (key "b") with the amount array (key "c") by index. Example:
  /// types [1, 2] with amounts [100, 5] give {1: 100, 2: 5}.
  /// </summary>
  private static LoginDailyBonusEvent buildDailyBonusEvent(EsObject p_loginEventData) {
    LoginDailyBonusEvent loginDailyBonusEvent = new LoginDailyBonusEvent();
    byte[] inGameCurrencyTypes = p_loginEventData.getByteArray(MappingConstants.LOGIN_EVENT_DAILY_PRIZE_CURRENCY_TYPE, (byte[]) null);
    int[] inGameCurrencyAmounts = p_loginEventData.getIntegerArray(MappingConstants.LOGIN_EVENT_DAILY_PRIZE_CURRENCY_AMOUNT, (int[]) null);
    // If either array is missing or their lengths differ, the event is returned without
    // CurrencyPrizes being assigned.
    if (inGameCurrencyTypes == null || inGameCurrencyAmounts == null || inGameCurrencyTypes.Length != inGameCurrencyAmounts.Length) {
      return loginDailyBonusEvent;
    }
    Dictionary<InGameCurrency, int> localCurrencyPrizes = new Dictionary<InGameCurrency, int>();
    for (int i=0; i<inGameCurrencyTypes.Length; ++i) {
      // The indexer is used rather than Add, so a repeated currency type keeps the amount from its
      // last position instead of throwing.
      localCurrencyPrizes[(InGameCurrency) inGameCurrencyTypes[i]] = inGameCurrencyAmounts[i];
    }//For
    loginDailyBonusEvent.CurrencyPrizes = localCurrencyPrizes;
    return loginDailyBonusEvent;
  }//buildDailyBonusEvent

  private static LoginResetProfileEvent buildLoginResetProfileEvent (EsObject p_data) {
    return new LoginResetProfileEvent();
  }//buildLoginResetProfileEvent

  private static LoginResultEvent buildLoginResultEvent (EsObject p_data) {
    bool status = p_data.getBoolean(MappingConstants.LOGIN_EVENT_LOGIN_RESULT_STATUS);
    return new LoginResultEvent(status);
  }//buildLoginResultEvent

  private static LoginStartedEvent buildLoginStartedEvent (EsObject p_data) { 
    byte stepCount = p_data.getByte(MappingConstants.LOGIN_EVENT_LOGIN_STARTED_STEP_COUNT);
    return new LoginStartedEvent(stepCount);
  }//buildLoginStartedEvent

  private static LoginStepEvent buildLoginStepEvent (EsObject p_data) {
    string name = p_data.getString(MappingConstants.LOGIN_EVENT_LOGIN_STEP_NAME);
    LoginStepEvent.LoginStepStatus stepStatus = (LoginStepEvent.LoginStepStatus) p_data.getByte (MappingConstants.LOGIN_EVENT_LOGIN_STEP_STATUS);
    return new LoginStepEvent (stepStatus, name);
  }//buildLoginStepEvent

  private static LoginPositionUpdateEvent buildPositionUpdateEvent (EsObject p_data) {
    // The position arrives as a short and is widened to int.
    int position = p_data.getShort(MappingConstants.LOGIN_EVENT_LOGIN_POSIION_UPDATE_POSITION);
    return new LoginPositionUpdateEvent(position);
  }//buildPositionUpdateEvent

  /// <summary>
  /// Each key is read only by the builder for one event type, so "b" and "c" stand for different
  /// fields depending on the type byte.
  /// </summary>
  private class MappingConstants {
    internal const string LOGIN_EVENT_TYPE = "a";
    internal const string LOGIN_EVENT_LOGIN_RESULT_STATUS = "b";
    internal const string LOGIN_EVENT_LOGIN_STARTED_STEP_COUNT = "b";
    internal const string LOGIN_EVENT_LOGIN_STEP_NAME = "b";
    internal const string LOGIN_EVENT_LOGIN_STEP_STATUS = "c";
    internal const string LOGIN_EVENT_LOGIN_POSIION_UPDATE_POSITION = "b";
    internal const string LOGIN_EVENT_DAILY_PRIZE_CURRENCY_TYPE = "b";
    internal const string LOGIN_EVENT_DAILY_PRIZE_CURRENCY_AMOUNT = "c";
  }//MappingConstants

  /// <summary>
  /// The switch relies on these declared positions: LoginEvent is 0 and LoginDailyBonusEvent is 6,
  /// so reordering members changes which byte selects which builder.
  /// </summary>
  private enum LoginEventType:byte {
    LoginEvent,
    LoginResetProfileEvent,
    LoginResultEvent,
    LoginStartedEvent,
    LoginStepEvent,
    LoginPositionUpdateEvent,
    LoginDailyBonusEvent
  }//LoginEventType

}//EsObjectToLoginEventMapper
