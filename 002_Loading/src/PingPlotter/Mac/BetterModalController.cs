/*
 * Tracks every shown modal-style window controller in one static list, in the order they were
 * shown, and keeps that list in sync through each window's WillClose event. Show closes the
 * subclass's current instance before registering the new one. Closing a window removes it from the
 * list and clears the current instance, then runs Closed and Dispose. Static helpers use the list
 * to close everything, report whether any open controller enforces modality, and restack the
 * windows with the newest on top.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;

using Loading;

namespace PingPlotter.Mac
{
	// Inherited by all windows that need to behave modally.
	public abstract class BetterModalController : IDisposable
	{
        static List<BetterModalController> openInstances = new List<BetterModalController>();

		protected abstract BetterModalController CurrentInstance { get; set; }

		public bool IsClosed
		{
			get;
			private set;
		}

		protected DateTime DateShown
		{
			get;
			private set;
		}

		public static void CloseAll()
		{
            // Each ForceClose leads to Window_WillClose removing the entry at index 0, which is
            // what lets this loop end.
            while (openInstances.Count > 0)
            {
                openInstances[0].ForceClose();
            }
		}

        protected virtual bool ModalityEnforced => true;

        public static bool IsModalityEnforced
        {
            get
            {
                for (int i = openInstances.Count - 1; i >= 0; i--)
                {
                    if (openInstances[i].ModalityEnforced)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static void EnforceOrdering()
        {
            BetterModalController aboveWindow = null;
			// Walks from newest to oldest: with three windows, index 2 is brought to the front,
			// then 1 is ordered below 2 and 0 below 1.
			for (int i = openInstances.Count - 1; i >= 0; i--)
			{
				if (aboveWindow == null)
				{
					openInstances[i].window.OrderFront(AppHost.A());
				}
				else
				{
					openInstances[i].window.OrderWindow(NSWindowOrderingMode.Below, openInstances[i + 1].window.WindowNumber);
				}
				aboveWindow = openInstances[i];
			}
        }

		public BetterModalController(NSWindow window)
		{
            this.window = window;
			// Hooking WillClose is what removes this controller from the shared list, however the
			// window gets closed.
			window.WindowShouldClose = WindowShouldClose;
			window.WillClose += this.Window_WillClose;
		}

		protected virtual bool WindowShouldClose(NSObject sender)
		{
			return true;
		}

		public virtual void Show()
        {
            if (CurrentInstance != null)
            {
                // Closing the previous instance runs its WillClose handler, which clears
                // CurrentInstance before it is set to this.
                CurrentInstance.ForceClose();
            }
            CurrentInstance = this;
			openInstances.Add(this);
            g.gV.a(window);
			window.MakeKeyAndOrderFront(window);
                
			DateShown = DateTime.UtcNow;
        }

		private void Window_WillClose(object sender, EventArgs e)
		{
			openInstances.Remove(this);
			CurrentInstance = null;
			IsClosed = true;
			Closed();
			Dispose();
		}

		// Notifies subclasses of being closed, without any access to the window
		public virtual void Closed()
		{

		}

		public void ForceClose()
		{
			window.Close();
		}

		public virtual void Dispose()
		{
			
		}

        protected NSWindow window;
	}
}
