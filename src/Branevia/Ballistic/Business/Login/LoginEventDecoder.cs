
/*
 * Turns a stream of login events into state changes and callbacks: read type-tests each event and
 * hands it to one handler, which either raises one of four events for listeners or writes to the
 * user profile or the daily bonus view. A started event must come before step-completed events,
 * because it sets the total step count and resets the current step that each completion then
 * advances.
 */
namespace Branevia.Ballistic.Business.Login
{
	public class LoginEventDecoder
	{
		private int m_stepCount;

		private int m_currentStep;

		private float m_progress;

		public event System.Action<int> OnQueueUpdate;

		public event System.Action<int, int> OnProgress;

		public event System.Action OnReady;

		public event System.Action OnFail;

		public int StepCount
		{
			get
			{
				return m_stepCount;
			}
		}

		public int CurrentStep
		{
			get
			{
				return m_currentStep;
			}
		}

		public float Progress
		{
			get
			{
				return m_progress;
			}
		}

		public LoginEventDecoder()
		{
			m_stepCount = 0;
			m_currentStep = 0;
			m_progress = 0f;
		}

		/// <summary>
		/// Null events are dropped, and so is an event of none of the tested types or a step event
		/// whose status is neither Started nor Completed.
		/// </summary>
		public void read(LoginEvent p_event)
		{
			if (!checkEvent(p_event))
			{
				return;
			}
			if (p_event is LoginResetProfileEvent)
			{
				executeResetProfile();
			}
			else if (p_event is LoginPositionUpdateEvent)
			{
				// The queue position is raised by one before it reaches listeners, so an event
				// position of 0 is reported as 1.
				executePositionUpdate(((LoginPositionUpdateEvent)p_event).LoginQueuePosition + 1);
			}
			else if (p_event is LoginDailyBonusEvent)
			{
				executeDailyBonus((LoginDailyBonusEvent)p_event);
			}
			else if (p_event is LoginStartedEvent)
			{
				executeStart(((LoginStartedEvent)p_event).LoginStepCount);
			}
			else if (p_event is LoginStepEvent)
			{
				if (((LoginStepEvent)p_event).StepStatus == LoginStepEvent.LoginStepStatus.Started)
				{
					executeStepStart();
				}
				else if (((LoginStepEvent)p_event).StepStatus == LoginStepEvent.LoginStepStatus.Completed)
				{
					executeStepEnd();
				}
			}
			else if (p_event is LoginResultEvent)
			{
				if (((LoginResultEvent)p_event).Status)
				{
					executeResultReady();
				}
				else
				{
					executeResultFail();
				}
			}
		}

		private void executeResetProfile()
		{
			com.branevia.platform.UserProfile.FirstLogin = true;
		}

		private void executePositionUpdate(int p_pos)
		{
			if (this.OnQueueUpdate != null)
			{
				this.OnQueueUpdate(p_pos);
			}
		}

		private void executeDailyBonus(LoginDailyBonusEvent p_evt)
		{
			QCApplication.Instance.UI.Modal.DailyBonus.SetDailyPrize(p_evt.CurrencyPrizes);
		}

		private void executeStart(int p_stepCount)
		{
			// A second start event resets the counter, so progress restarts at 0 of the new count.
			m_stepCount = p_stepCount;
			m_currentStep = 0;
			if (this.OnProgress != null)
			{
				this.OnProgress(0, m_stepCount);
			}
		}

		private void executeStepStart()
		{
		}

		private void executeStepEnd()
		{
			m_currentStep++;
			if (this.OnProgress != null)
			{
				// Progress is recomputed only when OnProgress has a subscriber, so with no
				// listener the Progress property keeps its last value; with 4 steps, the third
				// completion gives 3 / 4 = 0.75.
				m_progress = (float)m_currentStep / (float)m_stepCount;
				this.OnProgress(m_currentStep, m_stepCount);
			}
		}

		private void executeResultReady()
		{
			if (this.OnReady != null)
			{
				this.OnReady();
			}
		}

		private void executeResultFail()
		{
			if (this.OnFail != null)
			{
				this.OnFail();
			}
		}

		private bool checkEvent(LoginEvent p_event)
		{
			return p_event != null;
		}
	}
}
