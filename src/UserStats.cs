/*
 * Keeps a first-login flag in PlayerPrefs, reading it on construction and writing it back whenever
 * the FirstLogin property is set.
 */
using UnityEngine;

public class UserStats {

    const string FIRST_LOGIN_KEY = "FirstLogin";


    public bool m_FirstLogin;

    public UserStats()
    {
        LoadAllStats();
    }

    public bool FirstLogin
    {
        get { return m_FirstLogin; }
        set { m_FirstLogin = value;
            SetFirstLogin(m_FirstLogin);
        }
    }

    public void LoadAllStats()
    {
        m_FirstLogin = GetFirstLogin();
    }

    public bool GetFirstLogin()
    {
        int value = PlayerPrefs.GetInt(FIRST_LOGIN_KEY, 0);
        // Stored inverted: 1 means not first login, while 0 or a missing key means first login.
        return value == 1 ? false : true;
    }

    public void SetFirstLogin(bool p_firstLogin)
    {
        PlayerPrefs.SetInt(FIRST_LOGIN_KEY, p_firstLogin ? 0 : 1);
    }
}
