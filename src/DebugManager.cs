/*
 * Keeps one persistent debug manager. The first instance becomes the static Instance and survives
 * scene loads, and later copies destroy their own GameObject. Each frame, the child named
 * DebugText is shown or hidden to match the global flag set through SetDebug.
 */
using System.Collections.Generic;

using UnityEngine;

public class DebugManager : MonoBehaviour {

	public enum DEBUG_TYPE{
		MAX,
	};

	private List<string> DEBUG_NAME = new List<string>();
	
    private bool DEBUG;
    private Transform mDebugText;

	private List< bool > mDebugFlg = new List<bool>();
	private List< string > mDebugValue = new List< string >();
	
	static DebugManager instance = null;
	
	public static DebugManager Instance{ get{ return instance; } }

	private List< bool > gsDebugFlg
	{
		get{ return this.mDebugFlg; }
		set{ this.mDebugFlg = value; }
	}

	private List< string > gsDebugValue
	{
		get{ return this.mDebugValue; }
		set{ this.mDebugValue = value; }
	}


    void Awake()
    {
        if( null == instance ) // instanceはデフォル継ぐトでnullなので最初はここに入る
        {	
            instance = this;
			DontDestroyOnLoad( this.gameObject );
        }else{
			Destroy( this.gameObject );
		}

        
    }

	void Start()
	{
        if( this.mDebugText == null)
        {
		    this.mDebugText = this.transform.Find("DebugText");
		    if( this.mDebugText != null ) this.mDebugText.gameObject.SetActive( true );
        }
	}
    // Update is called once per frame
    void Update()
    {
        this.ShowDebugText();
    }

    void ShowDebugText()
    {
        if (this.mDebugText == null) return;
        this.mDebugText.gameObject.SetActive( this.DEBUG );
    }

	/// <summary>
	/// デバッグが有効か返す
	/// </summary>
	/// <param name="_type"></param>
	/// <returns></returns>
	public bool IsDebug( DEBUG_TYPE _type = DEBUG_TYPE.MAX )
	{
		// MAX stands for no specific type and returns only the global flag. Any other value also
		// needs the per-type flag at that enum index in mDebugFlg.
		if( _type == DEBUG_TYPE.MAX ) return this.DEBUG;
		else
		{
			return this.DEBUG && mDebugFlg[ (int)_type ];
		}
	}

	/// <summary>
	/// A call with no argument binds to this overload rather than the optional-parameter one, with
	/// the same result.
	/// </summary>
	public bool IsDebug()
	{
	    return this.DEBUG;
	}	

	public void SetDebug( bool _debug )
	{
		this.DEBUG = _debug;
	}
}
