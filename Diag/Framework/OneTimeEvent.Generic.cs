using System.Threading;

namespace Alvovio.Diag.Framework
{

	/// <summary>
	/// Fire a specific event only once. After the event has been fired once, all subscribers will
	/// automatically receive the event (as a callback on the current thread) when subscribing.
	/// </summary>
	/// <remarks>
	/// These can be used when looking to have a more flexible, thread-safe one-size-fits-all flags.
	/// Current known uses include:
	///   1) For monitoring when performing off-thread operations and needing to know when they complete,
	///      in which case you can simply subscribe for that event.
	///   2) Logic that is driven by some kind of business event (for example, if a user connects to an
	///      external resource that has a provisioning service running behind it).
	/// 
	/// An alternative to a plain old event/.Net's AutoResetEvent.
	/// </remarks>
	/// <typeparam name="T">Type of the event's arg. May be any .Net class and may be combined with EventArgs.</typeparam>
	public class OneTimeEvent<T>
	{
		public delegate void OneTimeEventHandler(object sender, T eventargs);

		/// <summary>
		/// Static in a generic class, so one lock is shared by every instance with the same T, not
		/// one lock per instance.
		/// </summary>
		static readonly object _mutex = new object();

		bool _fired = false;
		object _sender;
		T _eventargs;

		event OneTimeEventHandler _event;

		/// <summary>
		/// Subscribe an event handler that is to be triggered once the One-Time event has fired.
		/// </summary>
		/// <param name="fn">Event handler delegate. If the One-Time event has already fired, the handler
		/// will be immediately triggered (with the prior sender and eventargs values passed in).</param>
		public void Subscribe(OneTimeEventHandler fn)
		{
			// The fired check and the attach happen under one lock. A handler is therefore either
			// attached before Fire sets _fired, and so seen when Fire reads _event, or it is
			// called directly below. Either way each handler is called exactly once.
			lock (_mutex)
			{
				if (!_fired)
				{
					_event += fn; // "attach" the function in all other cases
					return; // cannot trigger callback while holding the lock - would be a deadlock!
				}
			}

			// We fall throgh here if we hadn't returned early after attaching the function to the event;
			// this means the One-Time event has already fired. Let's trigger the callback.
			fn.Invoke(_sender, _eventargs);
		}

		/// <summary>
		/// Unsubscribe an event handler. If the One-Time event had already fired, it will return immediately.
		/// </summary>
		/// <param name="fn">Method to unsubscribe (before the One-Time event fires)</param>
		public void Unsubscribe(OneTimeEventHandler fn)
		{
			_event -= fn;
		}

		/// <summary>
		/// Fire the One-Time event with specified sender (can be null) and eventargs.
		/// Only the first call to Fire will trigger any action; further calls will be ignored.
		/// </summary>
		/// <param name="sender">Sender object (generally, "this" unless static)</param>
		/// <param name="eventargs">Eventargs object (can be EventArgs or some .Net or user type)</param>
		public void Fire(object sender, T eventargs)
		{
			OneTimeEventHandler tmp;

			lock (_mutex)
			{
				if (_fired)
					return;

				// Sender and args are stored before _fired is set, so a late subscriber always
				// receives the values of the first Fire.
				_sender = sender;
				_eventargs = eventargs;
				_fired = true;
			}

			// Logic invert from the regular event flows; we don't want to trigger any callbacks while holding
			// the lock!
			tmp = _event;
			if (tmp != null)
				tmp.Invoke(sender, eventargs);
		}

		/// <summary>
		/// Wait indefinitely for the One-Time event to occur.
		/// If the event has already fired, method returns immediately. Never returns if event never fires.
		/// </summary>
		public void Wait()
		{
			var evt = new ManualResetEvent(false); // thread-safety provided for by the subscribe infrastructure

			// If the event has already fired, Set runs synchronously inside Subscribe, and WaitOne
			// returns at once.
			Subscribe((object s, T e) => { evt.Set(); });

			// Unless somebody fires the One-Time event, this function will never return, the whole program hangs.
			evt.WaitOne();
		}

		/// <summary>
		/// Wait a finite number of milliseconds for the One-Time event to occur.
		/// </summary>
		/// <param name="ms_timeout">Milliseconds to wait before time out</param>
		/// <returns>True if the event fired before the time out, otherwise false</returns>
		public bool Wait(int ms_timeout)
		{
			var evt = new ManualResetEvent(false); // thread-safety provided for by the subscribe infrastructure

			bool closed = false;
			OneTimeEventHandler fn = (object s, T e) => { lock (evt) { if (!closed) evt.Set(); } };
			Subscribe(fn);

			// After the wait the handler is removed and the wait handle released. The
			// timeout follows WaitOne: 0 only tests, and -1 waits forever.
			bool result = evt.WaitOne(ms_timeout);
			Unsubscribe(fn);
			lock (evt)
			{
				closed = true;
				evt.Dispose();
			}
			return result;
		}
	}
}
