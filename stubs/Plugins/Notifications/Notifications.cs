// Stand-in for the device's local notifications: keeps the scheduled ones by id.
using System;
using System.Collections.Generic;

public static class Notifications
{
    public static readonly Dictionary<int, (DateTime date, string message)> scheduled = new Dictionary<int, (DateTime, string)>();

    public static void Init() { }
    public static void CreateNotification(DateTime date, string message, int id) { scheduled[id] = (date, message); }
    public static void RemoveNotification(int id) { scheduled.Remove(id); }
}
