/// <summary>
/// Screen view whose m_controller property casts the base controller to
/// NotificationsScreenController.
/// </summary>
public class NotificationsView : BallisticScreen
{
    protected NotificationsScreenController m_controller
    {
        get
        {
            return base.m_controller as NotificationsScreenController;
        }
    }
}
