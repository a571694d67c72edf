/*
 * Keeps XNA framework services pumped inside a Silverlight phone app by calling
 * FrameworkDispatcher.Update on a UI-thread DispatcherTimer. The timer runs only between the
 * StartService and StopService calls made through IApplicationService.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Xna.Framework;
using System.Windows.Threading;

namespace Panda
{
    public class XNAFrameworkDispatcherService : IApplicationService
    {
        private DispatcherTimer frameworkDispatcherTimer;

        public XNAFrameworkDispatcherService()
        {
            this.frameworkDispatcherTimer = new DispatcherTimer();
            // One tick is 100 ns, so 333333 ticks is about 33.3 ms, roughly 30 updates a second.
            this.frameworkDispatcherTimer.Interval = TimeSpan.FromTicks(333333);
            this.frameworkDispatcherTimer.Tick += frameworkDispatcherTimer_Tick;
        }

        private void frameworkDispatcherTimer_Tick(object sender, EventArgs e)
        {
            // XNA components such as MediaPlayer need this periodic call to raise their events and
            // update their state under Silverlight.
            FrameworkDispatcher.Update();
        }

        void IApplicationService.StartService(ApplicationServiceContext context)
        {
            this.frameworkDispatcherTimer.Start();
        }

        void IApplicationService.StopService()
        {
            this.frameworkDispatcherTimer.Stop();
        }
    }
}
