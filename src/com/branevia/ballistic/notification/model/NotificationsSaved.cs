namespace com.branevia.ballistic.notification.model
{
    /// <summary>
    /// Delegate used when saving notification.
    /// </summary>
    /// <param name="p_success">Indicates if the save request was successful.</param>
    public delegate void NotificationsSaved(bool p_success);
}
