/*
 * On Awake, reads a saved username and password from PlayerPrefs and hides this object when no
 * username is stored. Login passes the saved pair to LoginManager.LoginWith.
 */
using UnityEngine;

public class reLogin : MonoBehaviour
{
    string username;
    string psw;
    public LoginManager loginmgr;
    void Start()
    {
        
    }
    void Awake()
    {
        Debug.Log("hi nigga");
        username = PlayerPrefs.GetString("user", "");
        Debug.Log(username);
        if(username!=""){
            username = PlayerPrefs.GetString("user", "");
            psw = PlayerPrefs.GetString("psw", "");
            
            Debug.Log(username);
        }else{
            gameObject.SetActive(false);
        }
    }

    public void Login(){
        loginmgr.LoginWith(username,psw);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
