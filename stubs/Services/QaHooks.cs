// Stands in for the QA tool's hooks (NetworkController, HandheldController): the game sets these
// handlers; the tool outside the game (here the host or a test) raises them.
using System;

public static class NetworkController
{
    public static Action<int> OnAddMoney;
    public static Action OnClearPrefs;
}

public static class HandheldController
{
    public static Action<int> OnAddMoney;
    public static Action OnClearPrefs;
}
