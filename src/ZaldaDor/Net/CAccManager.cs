/*
 * Reads the account and four device switches from PlayerPrefs once when built, serves and changes
 * them in memory, and writes all of them back together in Save.
 */
using UnityEngine;

namespace ZaldaDor.Net
{
    /// <summary>
    /// The saved account and the player's device settings, kept in PlayerPrefs; setters change
    /// memory only until Save.
    /// </summary>
    public class CAccManager
    {
        string m_Acc;
        string m_Secret;
        bool m_bVibrator;
        bool m_bPlayMidi;
        bool m_bDownMode;
        bool m_bAccept;

        public CAccManager()
        {
            m_Acc = PlayerPrefs.GetString("acc_account", "");
            m_Secret = PlayerPrefs.GetString("acc_secret", "");
            // With no saved key, vibration, music and accept start on and down mode starts off.
            m_bVibrator = 0 != PlayerPrefs.GetInt("acc_vibrator", 1);
            m_bPlayMidi = 0 != PlayerPrefs.GetInt("acc_playMidi", 1);
            m_bDownMode = 0 != PlayerPrefs.GetInt("acc_downMode", 0);
            m_bAccept = 0 != PlayerPrefs.GetInt("acc_accept", 1);
        }

        public void SetCurAcc(string acc, string secret)
        {
            m_Acc = acc;
            m_Secret = secret;
        }

        /// <summary>
        /// Copies both values into the caller's variables.
        /// </summary>
        public void GetCurAcc(ref string acc, ref string secret)
        {
            acc = m_Acc;
            secret = m_Secret;
        }

        public string GetWhiteSign()
        {
            // Read from PlayerPrefs on each call and never written by this class.
            return PlayerPrefs.GetString("acc_whiteSign", "");
        }

        public bool IfVibrator() { return m_bVibrator; }
        public bool IfPlayMidi() { return m_bPlayMidi; }
        public bool IfDownMode() { return m_bDownMode; }
        public bool IfAccept() { return m_bAccept; }
        public void SetVibrator(bool bSet) { m_bVibrator = bSet; }
        public void SetPlayMidi(bool bSet) { m_bPlayMidi = bSet; }
        public void SetDownMode(bool bSet) { m_bDownMode = bSet; }
        public void SetAccept(bool bSet) { m_bAccept = bSet; }

        public void Save()
        {
            PlayerPrefs.SetString("acc_account", m_Acc);
            PlayerPrefs.SetString("acc_secret", m_Secret);
            PlayerPrefs.SetInt("acc_vibrator", m_bVibrator ? 1 : 0);
            PlayerPrefs.SetInt("acc_playMidi", m_bPlayMidi ? 1 : 0);
            PlayerPrefs.SetInt("acc_downMode", m_bDownMode ? 1 : 0);
            PlayerPrefs.SetInt("acc_accept", m_bAccept ? 1 : 0);
            // PlayerPrefs.Save writes to disk now; without it, the values are only written when
            // the game exits normally.
            PlayerPrefs.Save();
        }
    }
}
