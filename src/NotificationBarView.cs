/// <summary>
/// Screen view whose m_controller property casts the base controller to NotificationBarController.
/// </summary>
public class NotificationBarView : BallisticScreen
{
    protected NotificationBarController m_controller
    {
        get
        {
            return base.m_controller as NotificationBarController;
        }
    }
}
