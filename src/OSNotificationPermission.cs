/// <summary>
/// Three notification permission states, numbered 0 to 2 explicitly.
/// </summary>
public enum OSNotificationPermission {
    NotDetermined = 0,
    Denied = 1,
    Authorized = 2,
}
