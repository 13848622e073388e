namespace Miviria.ValneBex.BuildWorker
{
    /// <summary>
    /// Raises a build's events to the loggers: each event goes to the event of its kind and then
    /// to AnyEventRaised.
    /// </summary>
    public class EventSource
    {
        public event BuildMessageEventHandler MessageRaised;
        public event BuildErrorEventHandler ErrorRaised;
        public event BuildWarningEventHandler WarningRaised;
        public event BuildStartedEventHandler BuildStarted;
        public event BuildFinishedEventHandler BuildFinished;
        public event BuildStatusEventHandler StatusEventRaised;
        public event BuildProgressEventHandler ProgressRaised;
        public event CustomBuildEventHandler CustomEventRaised;
        public event AnyEventHandler AnyEventRaised;

        public void RaiseEvent(BuildEventArgs e)
        {
            if (e is BuildMessageEventArgs)
            {
                if (MessageRaised != null) MessageRaised(this, (BuildMessageEventArgs)e);
            }
            else if (e is BuildErrorEventArgs)
            {
                if (ErrorRaised != null) ErrorRaised(this, (BuildErrorEventArgs)e);
            }
            else if (e is BuildWarningEventArgs)
            {
                if (WarningRaised != null) WarningRaised(this, (BuildWarningEventArgs)e);
            }
            else if (e is BuildStartedEventArgs)
            {
                if (BuildStarted != null) BuildStarted(this, (BuildStartedEventArgs)e);
            }
            else if (e is BuildFinishedEventArgs)
            {
                if (BuildFinished != null) BuildFinished(this, (BuildFinishedEventArgs)e);
            }
            else if (e is BuildStatusEventArgs)
            {
                if (StatusEventRaised != null) StatusEventRaised(this, (BuildStatusEventArgs)e);
            }
            else if (e is BuildProgressEventArgs)
            {
                if (ProgressRaised != null) ProgressRaised(this, (BuildProgressEventArgs)e);
            }
            else if (e is CustomBuildEventArgs)
            {
                if (CustomEventRaised != null) CustomEventRaised(this, (CustomBuildEventArgs)e);
            }

            if (AnyEventRaised != null) AnyEventRaised(this, e);
        }
    }
}
