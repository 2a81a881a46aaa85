using System;
using System.Threading;
using System.Windows.Threading;

namespace Awesome.Iiko.ViewSession
{
    /// <summary>
    /// The plugin's view session: the thread on which the plugin's windows live.
    /// </summary>
    public static class ViewSession
    {
        private static Dispatcher dispatcher;

        public static void Initialize()
        {
            var running = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                dispatcher = Dispatcher.CurrentDispatcher;
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(running.Set));
                Dispatcher.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            running.Wait();
        }

        public static void Shutdown()
        {
            if (dispatcher != null)
            {
                dispatcher.InvokeShutdown();
                // Mono's dispatcher sees the shutdown only when its queue wakes it.
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { }));
                dispatcher = null;
            }
        }
    }
}
