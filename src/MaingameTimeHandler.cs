/*
 * Keeps two scalable clocks, Logic at index 0 and Visual at index 1, each advanced by Unity's
 * frame delta times its own TimeScale. Start creates the clocks, so Logic and Visual must not be
 * read before it runs.
 */
using UnityEngine;

public class MaingameTimeHandler
{
	private CustomTime[] m_times;
	
	public MaingameTimeHandler()
	{
		
	}
	
	public CustomTime Logic
	{
		get
		{
			return m_times[0];
		}
	}
	
	public CustomTime Visual
	{
		get
		{
			return m_times[1];
		}
	}
	
	public void Start()
	{
		m_times = new CustomTime[]
		{
			new CustomTime(),
			new CustomTime()
		};
	}
	
	public void Update()
	{
        foreach (CustomTime time in m_times)
        {
            time.Update();
        }
	}
	
	public class CustomTime
	{
        public CustomTime()
		{
			    // The clock starts at Unity's current time at construction rather than at 0.
			    Time = UnityEngine.Time.time;
			    TimeScale = 1f;
		}

        public float Time
        {
            get;
            private set;
        }
        public float TimeScale
        {
            get;
            set;
        }
		public float DeltaTime
		{
			get;
			private set;
		}
		
		public void Update()
		{
            // For example a 0.02 s frame at scale 0.5 adds 0.01; a scale of 0 freezes both Time
            // and DeltaTime.
            Time += UnityEngine.Time.deltaTime * TimeScale;
			DeltaTime = UnityEngine.Time.deltaTime * TimeScale;
		}
	}
}
