/// <summary>
/// enumerates all states of the pushNotification permissions of the user
/// </summary>
public enum OSNotificationPermission
{
    NotDetermined,
    Authorized,
    Denied
}
