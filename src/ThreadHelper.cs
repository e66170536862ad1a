using System.Threading;

/// <summary>
/// Runs ThreadFunction on a thread of its own; derived classes put their work there.
/// </summary>
public class ThreadHelper
{
    private Thread _thread;

    public void Start()
    {
        _thread = new Thread(ThreadFunction);
        _thread.IsBackground = true;
        _thread.Start();
    }

    protected virtual void ThreadFunction()
    {
    }
}
