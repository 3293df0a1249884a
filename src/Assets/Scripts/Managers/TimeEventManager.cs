/*
 * Keeps a game clock (Now) that advances by unscaled frame time and runs the countdowns of the
 * period event. Each frame, for every category that has been registered with On, it compares the
 * current daily time-slot state with the last state seen. On a change, listeners receive the old
 * state with false and then the new state with true. On records the state at registration, so the
 * first Update after it fires nothing. Off removes only the callback, so the category keeps being
 * checked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// 서버 시각(Now), 기간 이벤트(TimeEvents), 매일 시간대가 정해진 이벤트(DailyEvents : 길드전)
public class TimeEventManager : MonoBehaviour
{
	public enum TimeEventType { None, ActionPoint }

	public enum TimeEventContents { None, NormalDungeon, DailyDungeon, PieaceDungeon }

	public enum DailyEventCategory { None, GuildBattle }

	public enum DailyTimeStateType { None, StartWaitPlayTime, PlayTime, EndWaitPlayTime, RewardTime, DBBreakingTime }

	// 기간 이벤트 : 시작까지 남은 시간(startRemainTime) 동안 알리고, 끝까지 남은 시간(endRemainTime) 동안 적용
	public class TimeEventData
	{
		public class ContentsValue
		{
			public TimeEventContents contents;
			public float value;
		}

		public float startRemainTime;
		public float endRemainTime;
		/// <summary>
		/// Each event type can hold several contents, e.g. ActionPoint for both NormalDungeon and
		/// DailyDungeon.
		/// </summary>
		Dictionary<TimeEventType, List<ContentsValue>> events = new Dictionary<TimeEventType, List<ContentsValue>>();

		public void Clear()
		{
			events.Clear();
		}

		public void AddEvent(TimeEventType type, ContentsValue data)
		{
			if (!events.ContainsKey(type))
			{
				events.Add(type, new List<ContentsValue>());
			}
			events[type].Add(data);
		}

		// 진행중인 이벤트의 값, 없으면 0
		public float GetEventValue(TimeEventType type, TimeEventContents contents)
		{
			// A value applies only after the start countdown reaches 0 and before the end
			// countdown does. With start 0 and end 120 the value applies; with start 5 it returns
			// 0.
			if (startRemainTime > 0 || endRemainTime <= 0 || !events.ContainsKey(type))
			{
				return 0f;
			}
			foreach (ContentsValue data in events[type])
			{
				if (data.contents == contents)
				{
					return data.value;
				}
			}
			return 0f;
		}

		public bool IsShow()
		{
			return events.Count > 0 && (startRemainTime > 0 || endRemainTime > 0);
		}

		public string GetEventText()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<TimeEventType, List<ContentsValue>> pair in events)
			{
				foreach (ContentsValue data in pair.Value)
				{
					// Produces lines like "NormalDungeon ActionPoint -2".
					lines.Add(string.Format("{0} {1} -{2}", data.contents, pair.Key, data.value));
				}
			}
			return string.Join("\n", lines.ToArray());
		}

		public void Update(float deltaTime)
		{
			// The countdowns run one after the other, and any overshoot is not carried over. With
			// start at 0.01 and delta 0.02, start becomes -0.01 and end is untouched that frame.
			if (startRemainTime > 0)
			{
				startRemainTime -= deltaTime;
			}
			else if (endRemainTime > 0)
			{
				endRemainTime -= deltaTime;
			}
		}
	}

	// 하루 중의 시간대 (StartTime ~ EndTime) 와 그 상태
	public class DailyEventTime
	{
		public DailyTimeStateType stateType;
		public TimeSpan startTime;
		public TimeSpan endTime;

		public void SetStartTime(string sz)
		{
			startTime = TimeSpan.Parse(sz);
		}

		public void SetEndTime(string sz)
		{
			endTime = TimeSpan.Parse(sz);
		}
	}

	// 이벤트가 열리는 기간과 그 안의 매일 시간대
	public class DailyEventDate
	{
		public int index;
		public DailyEventCategory eventCategory;
		public int week;
		public DateTime startDate;
		public DateTime endDate;
		public List<DailyEventTime> timeDatas = new List<DailyEventTime>();

		public void SetStartDate(string sz)
		{
			startDate = Convert.ToDateTime(sz);
		}

		public void SetEndDate(string sz)
		{
			endDate = Convert.ToDateTime(sz);
		}

		// 지금 시각이 든 시간대, 없으면 null
		public DailyEventTime GetTime(DateTime now)
		{
			// The date bounds are inclusive, while each slot covers [start, end). The first
			// matching slot wins, and a slot whose end is earlier than its start never matches.
			if (now < startDate || now > endDate)
			{
				return null;
			}
			foreach (DailyEventTime time in timeDatas)
			{
				if (now.TimeOfDay >= time.startTime && now.TimeOfDay < time.endTime)
				{
					return time;
				}
			}
			return null;
		}

		public override string ToString()
		{
			return string.Format("{0:yyyy.MM.dd} ~ {1:yyyy.MM.dd}", startDate, endDate);
		}
	}

	public TimeEventData TimeEvents;
	public Dictionary<DailyEventCategory, DailyEventDate> DailyEvents = new Dictionary<DailyEventCategory, DailyEventDate>();

	DateTime _now = DateTime.Now;
	// 로그인 때 서버 시각으로 맞추고, 프레임마다 흐른다.
	public DateTime Now { get { return _now; } set { _now = value; } }

	Dictionary<DailyEventCategory, Action<DailyTimeStateType, bool>> _listeners = new Dictionary<DailyEventCategory, Action<DailyTimeStateType, bool>>();
	Dictionary<DailyEventCategory, DailyTimeStateType> _states = new Dictionary<DailyEventCategory, DailyTimeStateType>();

	public void Initialize()
	{
		TimeEvents = null;
		DailyEvents.Clear();
	}

	public void Delete()
	{
		TimeEvents = null;
		DailyEvents.Clear();
		_listeners.Clear();
	}

	// 시간대가 바뀌면 끝난 상태는 (상태, false), 시작한 상태는 (상태, true)로 알린다.
	public void On(DailyEventCategory category, Action<DailyTimeStateType, bool> callback)
	{
		if (!_listeners.ContainsKey(category))
		{
			_listeners.Add(category, null);
			// Recording the state now keeps the first Update from reporting a change that already
			// existed at registration.
			_states[category] = GetStateEvent(category);
		}
		// Adding to a null entry creates the single-callback delegate.
		_listeners[category] += callback;
	}

	public void Off(DailyEventCategory category, Action<DailyTimeStateType, bool> callback)
	{
		if (_listeners.ContainsKey(category))
		{
			_listeners[category] -= callback;
		}
	}

	public DailyEventDate GetEventDate(DailyEventCategory category)
	{
		DailyEventDate date;
		DailyEvents.TryGetValue(category, out date);
		return date;
	}

	public DailyTimeStateType GetStateEvent(DailyEventCategory category)
	{
		DailyEventTime time = GetEventTime(category);
		return time == null ? DailyTimeStateType.None : time.stateType;
	}

	// 지금 시간대가 끝날 때까지 남은 시간
	public string GetCurrentTime(DailyEventCategory category)
	{
		DailyEventTime time = GetEventTime(category);
		if (time == null)
		{
			return string.Empty;
		}
		// With the slot ending at 21:00 and Now at 20:15:30 this gives "00:44:30". Days are not
		// shown.
		TimeSpan span = time.endTime - _now.TimeOfDay;
		return string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
	}

	DailyEventTime GetEventTime(DailyEventCategory category)
	{
		DailyEventDate date = GetEventDate(category);
		return date == null ? null : date.GetTime(_now);
	}

	void Update()
	{
		// Unscaled time keeps the clock running while timeScale is 0 or slowed.
		_now = _now.AddSeconds(Time.unscaledDeltaTime);
		if (TimeEvents != null)
		{
			TimeEvents.Update(Time.unscaledDeltaTime);
		}

		// Iterating over a copy of the keys lets callbacks call On or Off, which change
		// _listeners, without breaking the loop.
		foreach (DailyEventCategory category in new List<DailyEventCategory>(_listeners.Keys))
		{
			DailyTimeStateType state = GetStateEvent(category);
			if (state != _states[category])
			{
				DailyTimeStateType before = _states[category];
				_states[category] = state;
				// When every callback has been removed the state is still updated, just without
				// any notice.
				if (_listeners[category] != null)
				{
					_listeners[category](before, false);
					_listeners[category](state, true);
				}
			}
		}
	}
}
