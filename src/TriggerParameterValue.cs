/// <summary>
/// Trigger action values, open or close, and trigger status values, start or end.
/// </summary>
public enum TriggerActions
{
    Open,   
    Close,
}

public enum TriggerStatus
{
    Start,
    End
}
