/*
 * Detects user inactivity in a window. A polling loop started by the constructor raises OnIdle
 * every 100 ms once the stopwatch passes the idle span. The window's mouse and key handlers
 * restart the stopwatch and raise OnActive. Dispose cancels the loop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Drabevex.BagorMolot.Bootstrapper
{
    public class IdleTracker : IDisposable
    {
        private readonly CancellationTokenSource cancellation;
        private readonly Stopwatch watch;
        private readonly Window contextWindow;
        private readonly TimeSpan idleSpan;
        private Point prevIdleMousePos;
        private Point currentMousePos;

        public event Action OnIdle;
        public event Action OnActive;

        public IdleTracker(Window contextWindow, TimeSpan idleSpan)
        {
            this.contextWindow = contextWindow;
            this.idleSpan = idleSpan;
            watch = Stopwatch.StartNew();
            cancellation = new CancellationTokenSource();
            CheckIdleAsync(cancellation.Token);
        }

        public void OnMouseMove(object sender, MouseEventArgs mouseEventArgs)
        {
            currentMousePos = mouseEventArgs.GetPosition(contextWindow);

            if (prevIdleMousePos == currentMousePos)
            {
                return;
            }

            StopIdle();
        }

        public void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            StopIdle();
        }

        public void Dispose()
        {
            cancellation.Cancel();
            cancellation?.Dispose();
        }

        private async void CheckIdleAsync(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                if (watch.Elapsed > idleSpan)
                {
                    // The pointer position is recorded at each idle tick, so a later MouseMove
                    // that reports that same position is ignored; only real movement ends the idle
                    // state.
                    prevIdleMousePos = currentMousePos;
                    OnIdle?.Invoke();
                }

                // This is the polling rate; started from the UI thread, the loop resumes there, so
                // OnIdle is raised on that thread.
                await Task.Delay(100);
            }
        }

        private void StopIdle()
        {
            watch.Restart();
            OnActive?.Invoke();
        }
    }
}
