using System;
using System.Collections.Generic;

namespace Radius.Service
{
	/// <summary>
	/// Билет пользователя в очереди на шину.
	/// </summary>
	class Ticket
	{
		/// <summary>
		/// Срок, в течение которого выданная шина остаётся за пользователем без передачи в неё.
		/// </summary>
		internal static readonly TimeSpan LEASE = TimeSpan.FromSeconds(60);

		internal readonly UserSession userSession;
		internal readonly TicketQueue Queue;
		/// <summary>
		/// Время, когда билет оказался первым в очереди.
		/// </summary>
		internal DateTime activatedAt;

		internal Ticket(TicketQueue queue, UserSession userSession)
		{
			this.Queue = queue;
			this.userSession = userSession;
		}

		/// <summary>
		/// Билет первый в очереди: шина выдана пользователю.
		/// </summary>
		internal bool Activated { get; private set; }

		/// <summary>
		/// Выданная шина не использовалась (не было передачи) дольше LEASE.
		/// </summary>
		internal bool Expired
		{
			get
			{
				if (!Activated)
				{
					return false;
				}
				DateTime lastUse = userSession.LastSend(Queue.BusId);
				return DateTime.Now - (lastUse > activatedAt ? lastUse : activatedAt) > LEASE;
			}
		}

		internal void Activate()
		{
			activatedAt = DateTime.Now;
			Activated = true;
		}
	}

	/// <summary>
	/// Очередь пользователей на одну шину; первый билет очереди владеет шиной.
	/// </summary>
	class TicketQueue
	{
		readonly List<Ticket> tickets = new List<Ticket>();

		/// <summary>
		/// Идентификатор шины ("адаптер/номер").
		/// </summary>
		internal string BusId { get; private set; }

		internal TicketQueue(string busId)
		{
			BusId = busId;
		}

		/// <summary>
		/// Ставит пользователя в очередь (если он ещё не в ней).
		/// </summary>
		/// <param name="position">место в очереди, 0 - шина выдана</param>
		internal Ticket QueueUser(UserSession userSession, out int position)
		{
			lock (tickets)
			{
				dropExpiredHead();
				position = tickets.FindIndex(t => t.userSession == userSession);
				if (position >= 0)
				{
					return tickets[position];
				}
				Ticket ticket = new Ticket(this, userSession);
				tickets.Add(ticket);
				position = tickets.Count - 1;
				if (position == 0)
				{
					ticket.Activate();
				}
				return ticket;
			}
		}

		/// <summary>
		/// Освобождение шины пользователем (или выход из очереди).
		/// </summary>
		internal void DequeueUser(UserSession userSession)
		{
			Remove(userSession);
		}

		/// <summary>
		/// Удаляет билет пользователя; если он был первым, шина выдаётся следующему.
		/// </summary>
		internal void Remove(UserSession userSession)
		{
			lock (tickets)
			{
				int index = tickets.FindIndex(t => t.userSession == userSession);
				if (index >= 0)
				{
					tickets.RemoveAt(index);
					activateHead();
				}
			}
		}

		/// <summary>
		/// Первый билет очереди (null - очередь пуста). Просроченный первый билет уступает шину следующему в очереди.
		/// </summary>
		internal Ticket GetHead()
		{
			lock (tickets)
			{
				dropExpiredHead();
				return tickets.Count > 0 ? tickets[0] : null;
			}
		}

		void dropExpiredHead()
		{
			while (tickets.Count > 1 && tickets[0].Expired)
			{
				tickets.RemoveAt(0);
				activateHead();
			}
		}

		void activateHead()
		{
			if (tickets.Count > 0 && !tickets[0].Activated)
			{
				tickets[0].Activate();
			}
		}
	}
}
