/*
 * Thread helper whose thread function runs the base work and then raises OnStartThreaded, with
 * itself as sender and empty arguments.
 */
using System;

public class LoadEffectThread : ThreadHelper
{
    protected override void ThreadFunction()
    {
        base.ThreadFunction();

        OnStratThreadedEvent();
    }

    public event EventHandler OnStartThreaded;

    private void OnStratThreadedEvent()
    {
        if (OnStartThreaded != null)
        {
            OnStartThreaded(this, EventArgs.Empty);
        }
    }
}
