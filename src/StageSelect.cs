/*
 * Drives the stage select screen: the normal panel with the chosen stage and its stars, a popup of
 * incomplete stages, unlock previews, and the daily panel with per-day buttons and a countdown.
 * Start requests daily data from StageManager, and its callback passes the remaining seconds to
 * SetDaily. SetDaily chooses the mode and builds the daily buttons. Play spends a life unless the
 * selected daily stage is free. Update counts restTime down and locks daily mode when it reaches
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageSelect : MonoBehaviour
{
	[SerializeField]
	private HeaderManager         headerManager      = null;
	[SerializeField]
	private StageSelectItem       stageSelectItemLatest = null;
	[SerializeField]
	private List<StageSelectItem> stageSelectItemList= null;
	[SerializeField]
	private GameObject            notComplete        = null;
	[SerializeField]
	private Text                  stageNoText        = null;
	[SerializeField]
	private Image                 star1              = null;
	[SerializeField]
	private Image                 star2              = null;
	[SerializeField]
	private Image                 star3              = null;
	[SerializeField]
	private Sprite                starOnSprite       = null;
	[SerializeField]
	private Sprite                starOffSprite      = null;
	[SerializeField]
	private int                   latestStageNo      = -1;
	[SerializeField]
	private int                   stageNo            = -1;
	[SerializeField]
	private int                   starNum            = -1;
	[SerializeField]
	private List<StageUnlockItem> stageUnlockItemList= new List<StageUnlockItem>();
	[SerializeField]
	private EscapeManager escapeManager = null;
	/// <summary>
	/// Set by SetData and not cleared in this class, so once a stage starts, further Play taps are
	/// ignored.
	/// </summary>
	private bool                  play               = false;

    /// <summary>
    /// One past the count of stages with saved stars. It gives the latest stage and splits unlock
    /// items already earned from upcoming ones.
    /// </summary>
    [SerializeField]
    private int nextStageNo;//次に行くステージ,

    [SerializeField]
    private GameObject            normalStage = null;
	[SerializeField]
	private GameObject            dailyStage = null;
	[SerializeField]
	private GameObject            dailyLock = null;

	[SerializeField]
	private Image                 normalStageButtonImage     = null;
	[SerializeField]
	private Image                 dailyStageButtonImage     = null;
	[SerializeField]
	private Text                  dailyStageNoText     = null;
	[SerializeField]
	private Text                  dailyScoreText       = null;
	[SerializeField]
	private Text                  restTimeText   = null;
	/// <summary>
	/// Seconds left for the daily stage, counted down in Update while positive.
	/// </summary>
	private float restTime = 0.0f;

    [SerializeField]
    private Sprite                  normalStageButtonOnSprite     = null;
	[SerializeField]
	private Sprite                  normalStageButtonOffSprite     = null;
	[SerializeField]
	private Sprite                  dailyStageButtonOnSprite     = null;
	[SerializeField]
	private Sprite                  dailyStageButtonOffSprite     = null;
	[SerializeField]
	private Image noticeIconImage = null;
	[SerializeField]
	private GameObject            dailyLifeParent  = null;
	[SerializeField]
	private Text                  dailyPlayText      = null;
	[SerializeField]
	private bool dailyFree = false;

	[SerializeField]
	private DailyStageButton dailyStageButton     = null;
	[SerializeField]
	private List<DailyStageButton> dailyStageButtonList = new List<DailyStageButton>();

    private const float OffsetX	= 64;
	private const float OffsetY	= 64;
	private const int   XMax	= 7;

	void Start()
	{
		StageManager.JsonGetDailyStage( delegate( float r ) 
		{
			SetDaily( StageManager.ModeDaily, r );
		}
		, null);

        // ステージ番号スタート
        SetLatestStageData();

		//アイテム解放用データセット
		InitStageUnlockItem();

		MainManager.Instance.helpManager.Show( HelpManager.Type.StageSelect );
	}

	private void SetLatestStageData()
    {
		//ステージの星取得データからクリアしてるステージ
		List<int> list	= StageManager.GetStageStarList();

		// The star list length is taken as the cleared stage count: 12 entries make nextStageNo
		// 13. With StageMax 50 and 50 entries, nextStageNo is 51 but latestStageNo is clamped to
		// 50.
		nextStageNo = list.Count + 1;

		latestStageNo	= nextStageNo;

		if ( latestStageNo > StageManager.StageMax )
		{
			latestStageNo	= StageManager.StageMax;
		}

        //ステージ選択
       SetStageData( latestStageNo);

        
	}


    /// <summary>
    /// ステージ番号からステージ情報を更新
    /// </summary>
    /// <param name="stageNo"></param>
    public void SetStageData(int stageNo )
	{
		// Shows the stage number and stars, where starNum 2 lights the first two stars only, and
		// hides the incomplete-stages popup.
		this.stageNo	= stageNo;
		stageNoText.text	= "Stage " + stageNo;
		starNum	= StageManager.GetStageStar( stageNo );
		star1.sprite	= ( starNum > 0 ) ? starOnSprite : starOffSprite;
		star2.sprite	= ( starNum > 1 ) ? starOnSprite : starOffSprite;
		star3.sprite	= ( starNum > 2 ) ? starOnSprite : starOffSprite;

		notComplete.SetActive( false );
	}

	/// <summary>
	/// Branch order matters. A free daily stage starts without using a life; otherwise a life is
	/// spent. With zero lives, the recovery dialog opens and nothing starts.
	/// </summary>
	public void Play()
	{
		if ( play )
		{
			return;
		}

		if ( StageManager.ModeDaily && dailyFree )
		{
			SetData();

			ServerController.serverController .masterServerGUI .Training ();
		}
		else if ( SaveData.Life > 0 )
		{
			SaveData.Life	--;

			SetData();

			headerManager.StartLifeAnimation();
		}
		else
		{
			headerManager.OpenLifeRecoveryDialog();

			ButtonSound.PlayStatic( true );
		}
	}

	private void SetData()
    {
		// Daily mode stores -1 as the stage number, normal mode the selected stage; the daily play
		// count is added in both modes.
		StageManager.StageNo	= ( StageManager.ModeDaily ) ? -1 : stageNo;
		StageManager.ModeStage	= true;
		ButtonSound.DecisionStatic();

		play					= true;
		escapeManager.stop = true;

		StageManager.AddDailyPlayCount();
	}

	/// <summary>
	/// Lists up to three of the earliest stages with fewer than three stars, numbered as index plus
	/// one. For stars {3,2,3,0,1}, this gives stages 2, 4 and 5. Slots without a stage are hidden.
	/// </summary>
	public void TapNotCompleteButton()
	{
		notComplete.SetActive( true );

		stageSelectItemLatest.SetStageData( latestStageNo );
		stageSelectItemLatest.gameObject.SetActive( true );

		List<int> list	= StageManager.GetStageStarList();
		List<int> listStageNo	= new List<int>();

		//星３未満なら表示リストに追加
		for ( int i = 0, imax = list.Count; i < imax; i ++ )
		{
			if ( list[i] < 3 )
			{
				listStageNo.Add( (i+1) );

				if ( listStageNo.Count >= 3 )
				{
					break;
				}
			}
		}

		StageSelectItem	ssi = null;
		for ( int i = 0, imax = stageSelectItemList.Count; i < imax; i ++ )
		{
			ssi = stageSelectItemList[i];

			if ( ssi == null )
			{
				continue;
			}

			if ( listStageNo.Count > i )
			{
				ssi.SetStageData( listStageNo[i] );
				ssi.gameObject.SetActive( true );
			}
			else
			{
				ssi.gameObject.SetActive( false );
			}
		}
	}

	public void DebugStageNoAdd( int addNum )//デバッグ用→次のステージに飛ぶ
	{
		// Wraps only one step past either end: StageMax+1 becomes 1 and 0 becomes StageMax. Any
		// overshoot goes to those ends rather than wrapping modulo.
		int no	= stageNo + addNum;
		if ( no > StageManager.StageMax )
		{
			no	= 1;
		}
		else if ( no < 1 )
		{
			no	= StageManager.StageMax;
		}
		SetStageData( no );
	}

	public void SceneCustomize()
	{
		// The static flag is set before the fade to the Customize scene.
		EscapeManager.StageSelect	= true;
		SceneChange.FadeInOut( "Customize" );
	}

	//ユニーク解放アイテム群
	private void InitStageUnlockItem()
	{
		// Items sorted by unlock stage ascending. Those below nextStageNo are granted and skipped;
		// the rest fill preview slots in order until slots run out. With nextStageNo 13, items at
		// stages 5, 10, 15 and 20, and two slots, 5 and 10 are granted and 15 and 20 are shown.
		List<MyPoolManager.MstMyPoolItem> list	= MyPoolManager.Instance.GetMstPoolItemList( MyPoolManager.MoneyType.Stage );
		//ステージの昇順で並び変える
		list.Sort ( ( a, b ) => a.money - b.money );

		//初期設定
		foreach( StageUnlockItem i in stageUnlockItemList )
		{
			if ( i == null )
				continue;

			i.gameObject.SetActive ( false );
		}

		MyPoolManager.MstMyPoolItem mmpi	= new MyPoolManager.MstMyPoolItem();

		int insertNum	= 0;
		for ( int i = 0, imax = list.Count; i < imax; i ++ )
		{
			if ( insertNum >= stageUnlockItemList.Count )
			{
				break;
			}

			StageUnlockItem	sui	= stageUnlockItemList[insertNum];
			mmpi	= list[i];

			if ( mmpi.money < nextStageNo )
			{
				//現在のデータ用
				MyPoolManager.Instance.AddMyPoolItemWithHaveCheck( mmpi.itemType, mmpi.itemId );
			}
			else
			{
				sui.Init( mmpi );
				insertNum ++;
			}
		}
	}

	private void SetDaily( bool daily, float restTime )
	{
		this.restTime	= restTime;

		SetDaily( daily );
	}

	public void SetDaily( bool daily )
	{
		// With no daily stages, or daily data that did not succeed, the mode is forced to normal
		// and the lock is shown. Otherwise the buttons are rebuilt, which may set dailyFree.
		if ( StageManager.DailyStageList.Count <= 0 
			|| ! StageManager.GetDailyStageData().success )
		{
			daily			= false;
			dailyLock.SetActive( true );
		}
		else
		{
			dailyLock.SetActive( false );

			//DailyStageボタンをセットする
			SetDailyStageButton();
		}

		SetNoticeIconImage();


		StageManager.ModeDaily	= daily;

		normalStage.SetActive ( ! daily );
		dailyStage .SetActive (   daily );

		normalStageButtonImage.sprite	= ( ! daily )
				? normalStageButtonOnSprite : normalStageButtonOffSprite;
		dailyStageButtonImage.sprite	= ( daily )
				? dailyStageButtonOnSprite : dailyStageButtonOffSprite;

		if ( daily )
		{
			SetDailyInfo();
		}
	}

	private void DailyEnd()
	{
		// Runs when the countdown hits zero. SetDaily(false) may hide the lock, so it is shown
		// again and the notice icon is refreshed after it.
		SetDaily( false );
		dailyLock.SetActive( true );
		SetNoticeIconImage();
	}

	private void SetNoticeIconImage()
	{
		// The icon shows only while daily mode is unlocked and
		// StageManager.CheckDailyPlayCountAllZero is true.
		noticeIconImage.gameObject.SetActive( ! dailyLock.activeSelf && StageManager.CheckDailyPlayCountAllZero() );
	}

	private void SetDailyInfo()
	{
		dailyScoreText.text = StageManager.GetDailyScore().ToString();
		dailyStageNoText.text = "DailyStage " + StageManager.DailyStageNo;

		//ライフ表示とFree表示を切り替える
		dailyPlayText.text = ( dailyFree ) ? "FREE" : "PLAY";
		// A free stage hides the life display.
		dailyLifeParent.SetActive( ! dailyFree );
	}

	void Update()
	{
		if( restTime > 0 )
		{
			restTime -= Time.deltaTime;

			if ( restTime <= 0.0f )
			{
				restTime = 0.0f;

				DailyEnd();
			}

			// Formats seconds as hh:mm:ss, with hours taken modulo 60. For 3725.4 seconds, this
			// gives 01:02:05. It also runs on the frame that reaches zero, showing 00:00:00.
			restTimeText.text = ( (int)( restTime / 60 / 60 ) % 60 ).ToString( "00" ) + ":"
					+ ( (int)( restTime / 60 ) % 60 ).ToString( "00" ) + ":"
					+ ( (int)restTime % 60 ).ToString( "00" );
		}
	}

	private void SetDailyStageButton()
	{
		//一旦削除する
		foreach( DailyStageButton btn in dailyStageButtonList )
		{
			if ( btn == null )
				continue;

			// Clones from an earlier build are destroyed before rebuilding.
			Destroy( btn .gameObject );
		}

		dailyStageButtonList.Clear();

		DailyStageButton	button	= null;
		int count					= StageManager.DailyStageList.Count;
		// The template is active while cloning so clones start active, then hidden afterwards.
		dailyStageButton .gameObject .SetActive (true);

		dailyStageButtonList .Clear ();
		for ( int i = 0; i < count; i ++ )
		{
			button	= Instantiate( dailyStageButton );
			// Each clone takes the template's parent and transform values and is numbered from 1
			// with that day's score and play count.
			button .transform .parent				= dailyStageButton .transform .parent;
			button .transform .localPosition		= dailyStageButton .transform .localPosition;
			button .transform .localScale			= dailyStageButton .transform .localScale;
			button .transform .localEulerAngles		= dailyStageButton .transform .localEulerAngles;
			button .Init ( this, i + 1, StageManager .GetDailyScore( i ), StageManager .GetDailyPlayCount ( i ) );
			dailyStageButtonList .Add ( button );

			// This loop only ever sets dailyFree to true, when the button for the current
			// DailyStageNo is free.
			if ( ( i + 1 ) == StageManager.DailyStageNo
				&& button .free )
			{
				dailyFree			= true;
			}
		}
		dailyStageButton .gameObject .SetActive (false);

		SetDailyStageButtonColor();
	}

	public void SetDailyStage( int stageNo, bool free )
	{
		// Selects a daily stage by number, then refreshes the info text and button colors.
		StageManager.DailyStageNo	= stageNo;
		dailyFree					= free;
		SetDailyInfo();

		SetDailyStageButtonColor();
	}

	public void SetDailyStageButtonColor()
	{ 
		// Every button receives the selected stage number to choose its own color.
		int index			= StageManager.DailyStageNo;
		foreach( DailyStageButton DSB in dailyStageButtonList )
		{
			if ( DSB == null )
			{
				continue;
			}
			
			DSB.SetButtonColor ( index );
		}
	}

}
