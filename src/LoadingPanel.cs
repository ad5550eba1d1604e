/*
 * Builds a loading panel from a Resources prefab under the scene object named "Canvas", publishes
 * each awakened instance through I, and shows progress as a slider plus a rounded percentage.
 */
using UnityEngine;
using UnityEngine.UI;

/*
* description：ロードパネル。アプリ起動時の初回ロード時に表示
*/
public class LoadingPanel : MonoBehaviour {	
	
	public static LoadingPanel I{get;private set;}

    [SerializeField] Text textPercentage;
    [SerializeField] Slider slider;

    public static LoadingPanel Create()
	{
		Transform parentCanvas = GameObject.Find("Canvas").transform;
		return Instantiate(Resources.Load("Prefab/UI/PanelLoading", typeof(LoadingPanel)), 
                           parentCanvas) as LoadingPanel;
	}
	
	void Awake()
	{		
		I=this;
        textPercentage.text="0%";
        slider.value=0f;
	}


    void Update() {     
    }   

    public void SetRatio(float value01)
    {               
        slider.value=value01;
        // Adding 0.5 before the int cast rounds non-negative values, e.g. 0.456 gives 46.1, shown
        // as "46%".
        textPercentage.text = ( (int)(value01*100f+.5f) ).ToString()+"%";
    }

    //キャンセルボタン
    public void OnCancel()
    {       
        TubeSearch.Load(false,true);
    }
    /// <summary>
    /// プレイボタン
    /// </summary>
    public void OnPlay()
    {       
        Destroy(gameObject);
        // Vibrates only once at least five seconds have passed since the scene loaded.
        if(Time.timeSinceLevelLoad>=5f){
         	VibManager.VibM();
        }
    }




}
