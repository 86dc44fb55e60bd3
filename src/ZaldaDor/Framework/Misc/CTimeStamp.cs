/*
 * Two stopwatches behind one interface, each measuring in seconds. Reset returns the time elapsed
 * since construction or the last Reset and restarts the count, and Delta returns the elapsed time
 * without restarting. One counts Unity game time and the other the system clock.
 */
using UnityEngine;
namespace ZaldaDor.Framework.Misc
{
    public interface CTimeStamp
    {
        float Reset();
        float Delta();
    }

	public class CTimeStamp_Game : CTimeStamp
	{
		public CTimeStamp_Game()
		{
			// Time.time is the start time of the current frame and follows Time.timeScale, so two
			// readings within one frame give a delta of 0.
			m_start = Time.time;
		}

		public float Reset()
		{
			float now = Time.time;
			float delta = now - m_start;
			m_start = now;

			return delta;
		}

		public float Delta()
		{
			return Time.time - m_start;
		}

		private float m_start;
	}

    public class CTimeStamp_Phone : CTimeStamp
    {
        public CTimeStamp_Phone()
        {
            // DateTime.Now is local wall-clock time, so changes to the system clock shift the
            // measured span.
            m_start = System.DateTime.Now;
        }

        public float Reset()
        {
            var now = System.DateTime.Now;
            var span = now - m_start;
            var delta = (float)span.TotalSeconds;
            m_start = now;

            return delta;
        }

        public float Delta()
        {
            var now = System.DateTime.Now;
            var span = now - m_start;
            return (float)span.TotalSeconds;
        }

        private System.DateTime m_start;
    }
}
