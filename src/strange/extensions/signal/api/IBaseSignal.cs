/*
 * Declares a signal whose listeners are callbacks that take a signal and an object array, next to
 * an enum that names the kinds of signal exceptions.
 */
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.api
{

    public interface IBaseSignal
    {
        void Dispatch(Object[] args);

        void AddListener(Action<IBaseSignal, object[]> callback);

        void AddOnce(Action<IBaseSignal, object[]> callback);

        void RemoveListener(Action<IBaseSignal, object[]> callback);

        List<Type> GetTypes();
    }

    public enum SignalExceptionType
    {
        COMMAND_VALUE_CONFLICT,
        COMMAND_VALUE_NOT_FOUND,
        COMMAND_NULL_INJECTION
    }
}
