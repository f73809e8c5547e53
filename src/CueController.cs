using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using CF.Json;
using UnityEngine.UI;

public class CueController : MonoBehaviour
{
	public enum GameMode{
		Ball8,
		Ball9,
		Stage,
	}
	public enum ScoreEffectType
	{
		Foul,
		Ng,
		Nice,
		Combo,
		BreakIn,
		Excellent,
		ClearBonus,
		CombinationShot,
	}

	[SerializeField]
	private float ballsDistance;
	public AnimationCurve ballAngularVelocityCurve;
	public AnimationCurve ballVelocityCurve;
	public float cueMaxDisplacement = 9f;
	public float ballMaxVelocity = 85f;
	[SerializeField]
	private float ballLineLength = 7f;
	public float touchSensitivity = 0.075f;
	[NonSerialized]
	public int ballsCount = 16;
	private Vector3 checkCuePosition = Vector3.zero;

	[SerializeField]
	private Menu menu;
	[SerializeField]
	private Camera guiCamera;

	[SerializeField]
	private Camera camera2D;
	[SerializeField]
	private Camera camera3D;
	[SerializeField]
	private Camera camera3DCue;
	[SerializeField]
	private Texture2D collisionBall;
	[SerializeField]
	private Texture2D collisionBallRed;
	private bool checkMyBall;
	private bool oldCheckMyBall;
	public float ballRadius = 0.35f;
	[NonSerialized]
	public bool thenInshoting = true;
	[NonSerialized]
	public bool allIsSleeping = true;
	[NonSerialized]
	public bool othersSleeping = true;
	private bool checkAllIsSleeping = true;
	private bool checkOthersIsSleeping = true;
	[NonSerialized]
	public bool canMoveBall = true;
	[NonSerialized]
	public bool isFirsTime = true;
	private bool oldAllIsSleeping = true;

	private Vector3 ballSelectPosition = Vector3.zero;
	private Vector3 ballCurrentPosition = Vector3.zero;
	[NonSerialized]
	public Vector3 ballShotVelocity = Vector3.zero;
	[NonSerialized]
	public Vector3 ballShotAngularVelocity = Vector3.zero;
	[NonSerialized]
	public Vector3 ballVelocityOrient = Vector3.forward;
	[NonSerialized]
	public Vector3 secondVelocity = Vector3.zero;
	[NonSerialized]
	public Vector2 rotationDisplacement = Vector2.zero;
	[NonSerialized]
	public Vector3 hitBallVelocity = Vector3.zero;
	[NonSerialized]
	public bool is3D = true;
	public CueFSMController cueFSMController;
	[SerializeField]
	private Transform mainBallPoint;
	[SerializeField]
	private Transform firstBallPoint;

	public Transform centerPoint;
	public List<BallController> ballControllers;
	public BallController[] startBallControllers;
	public Texture2D[] ballTextures;
	public Texture2D blackTexture;
	public Texture2D redTexture;
	public Texture2D blueTexture;
	[SerializeField]
	private Vector2[] deltaPositions;
	[SerializeField]
	private Transform ballsParent;
	[SerializeField]
	private Transform ballsReflactionParent;
	[SerializeField]
	private BallController ballControllerPrefab;
	[NonSerialized]
	public BallController ballController;
	[NonSerialized]
	public BallController currentSelectedBallController;
	private Camera currentCamera;
	private Vector3 cueRotationStrLocalPosition = Vector3.zero;
	private Vector3 cue2DStartPosition = Vector3.zero;
	private Vector3 screenStartPosition = Vector3.zero;
	[NonSerialized]
	public float cueForceValue = 1f;
	public Transform cuePivot;
	public Transform cueRotation;
	public Transform verticalControl;
	public BallPivotController cueBallPivot;
	[NonSerialized]
	public bool networkAllIsSleeping = true;
	[NonSerialized]
	public Vector3 cueRotationLocalPosition = Vector3.zero;
	private Quaternion cuePivotLocalRotation = Quaternion.identity;
	private Quaternion cuePivotVerticalRotation = Quaternion.identity;
	[NonSerialized]
	public Vector3 cueBallPivotLocalPosition = Vector3.zero;
	[NonSerialized]
	public Vector3 ballMovePosition = Vector3.zero;
	[NonSerialized]
	public float cueDisplacement;
	[NonSerialized]
	public bool shotingInProgress;
	private bool checkInProgress;
	[NonSerialized]
	public bool inMove;
	[NonSerialized]
	public bool ballIsOut;
	public Transform StartCube;
	public Transform MoveCube;
	public Transform collisionSphere;
	[SerializeField]
	private LineRenderer firstCollisionLine;
	[SerializeField]
	private LineRenderer secondCollisionLine;
	[SerializeField]
	private LineRenderer ballCollisionLine;
	[NonSerialized]
	public Vector3 OutBallFirstVelocityOrient;
	[NonSerialized]
	public Vector3 OutBallSecondVelocityOrient;
	[NonSerialized]
	public BallController currentHitBallController;
	[NonSerialized]
	public Collider hitCollider;
	[NonSerialized]
	public bool haveFirstCollision;
	[NonSerialized]
	public bool haveSecondCollision;
	[NonSerialized]
	public bool haveThrthCollision;
	[NonSerialized]
	public LayerMask mainBallMask;
	[NonSerialized]
	public LayerMask ballMask;
	[NonSerialized]
	public LayerMask canvasMask;
	[NonSerialized]
	public LayerMask clothMask;
	[NonSerialized]
	public LayerMask wallMask;
	[NonSerialized]
	public LayerMask wallAndBallMask;
	private LayerMask canvasAndBallMask;
	private LayerMask cueMask;
	private bool hitCanvas;
	public Camera3DController camera3DController;
	private bool canDrawLinesAndSphere;

	[NonSerialized]
	public int ballsAudioPlayingCount;
	[NonSerialized]
	public bool inTouchForceSlider;
	[NonSerialized]
	public bool cueForceisActive;
	[NonSerialized]
	public float timeAfterShot;
	[NonSerialized]
	public GameManager gameManager;
	private float sendTime;
	[NonSerialized]
	public bool ballsIsCreated;
	[NonSerialized]
	public bool otherWantToPlayAgain;

	private float touchRotateAngle;
	public CueForce cueVerticalControll;
	private float ballYPos;
	public GameMode gameMode;

	// free用
	[SerializeField]
	private FreeResult freeResult;
	[SerializeField]
	private List<GameObject> gui8BallList;
	[SerializeField]
	private List<GameObject> gui9BallList;
	[SerializeField]
	private GameObject foulObject;
	[SerializeField]
	private GameObject stageMode;
	[SerializeField]
	private Text dStageNo;
	[SerializeField]
	private Text moveNumText;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Image scoreMeterImage;
	[SerializeField]
	private Image star1Image;
	[SerializeField]
	private Image star2Image;
	[SerializeField]
	private Image star3Image;
	[SerializeField]
	private Sprite starOnSprite;
	[SerializeField]
	private Sprite starOffSprite;
	[SerializeField]
	private StageResult stageResult;
	[SerializeField]
	private GameObject resultTapFilter;
	public int moveNumMax;
	public int moveNumCurrent;
	public int moveNumTotal;
	public int score;
	public float scoreDisp;
	public int needStar1;
	public int needStar2;
	public int needStar3;
	private const float starWidth = 160f;
	private const float ScoreTime = 60f;
	private float scoreSpeed;
	private bool isTurnChange;
	private bool forceComboFalse;
	private bool combo;
	private int comboNum;
	private int oneShotInCount;
	private int oneShotIn89Count;
	private const int FoulMinusScore = -150;
	private const int NgMinusScore = -150;
	private const int PocketInScore = 300;
	private const int BreakInScore = 150;
	private const int ClearMoveScore = 250;
	private const float ComboBonusScore = 0.07f;
	private const float CombinationBonusScore = 0.2f;
	private const float OnShotBonusScore = 0.1f;
	private int starNum;
	private bool isStageFirstShot = true;
	[SerializeField]
	private GameObject continueCanvas;
	[SerializeField]
	private Text continueValue;
	private int continueNum;
	private const int ContinueValue = 10;
	private const int ContinueValueUp = 5;
	private float playTime;
	private bool resultHide;
	public GuiBall gui9Ball;

	[SerializeField]
	private AdLoading adLoading;

	private void Awake()
	{
		if(!MenuControllerGenerator.controller) return;
		if(ServerController.serverController)
		{
			gameManager = FindObjectOfType< GameManager >();
			gameManager.ShowGameInfo("Waiting for your opponent");
			enabled = false;
		}

		//2D/3Dの何を使うか
		is3D = PlayerPrefs.GetInt("Current Camera")==1;
		currentCamera = is3D? camera3D : camera2D;
		currentCamera.enabled = true;

		SortBalls();
		ballsIsCreated = true;
		foreach(BallController item in ballControllers)
		{
			item.cueController = this;
			item.OnStart();
		}
		mainBallMask = 1 << LayerMask.NameToLayer("MainBall");
		ballMask = 1 << LayerMask.NameToLayer("Ball");
		canvasMask = 1 << LayerMask.NameToLayer("Canvas");
		clothMask = 1 << LayerMask.NameToLayer("Graund");
		wallMask = 1 << LayerMask.NameToLayer("Wall");
		cueMask = 1 << LayerMask.NameToLayer("Cue");
		wallAndBallMask = wallMask | ballMask;
		canvasAndBallMask = canvasMask | ballMask;
		camera3D.enabled = false;
		camera2D.enabled = false;
		collisionSphere.GetComponent< Renderer >().sharedMaterial.mainTexture = collisionBall;
		InitCamera3D();
		InitDebug();
		SetGameMode();
		adLoading.LoadResultInterstitial();
	}

	private void OnEnable()
	{
		if(ServerController.serverController != null && gameManager != null)
		{
			gameManager.HideGameInfo();
		}
	}

	private IEnumerator Start()
	{
		if(MenuControllerGenerator.controller != null)
		{
			FirstStart();
			if(gameMode == GameMode.Stage)
			{
				cueFSMController.setInMove();
			}else{
				cueFSMController.setMoveInTable();
			}
			MenuControllerGenerator.controller.canRotateCue = true;
			yield return new WaitForFixedUpdate ();
			yield return new WaitForFixedUpdate ();
			Ray ray = new Ray(centerPoint.position, -Vector3.up);
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 1000f, clothMask))
			{
				centerPoint.position = new Vector3(centerPoint.position.x, hit.point.y + ballRadius, centerPoint.position.z);
				foreach(BallController item in ballControllers)
				{
					item.bodyInitializer.DeActivate(new Vector3(item.transform.position.x, centerPoint.position.y, item.transform.position.z));
				}
			}
		}
	}

	private void Update()
	{
		playTime += Time.deltaTime;
		UpdateStage();
		UpdateHoleVisible();
	}
	
	private void FixedUpdate()
	{
		if(shotingInProgress)
		{
			UpdateShotCue();
		}
		if(!allIsSleeping)
		{
			timeAfterShot += Time.fixedDeltaTime;
		}
	}

	private void FirstStart()
	{
		cueRotationStrLocalPosition = cueRotation.localPosition;
		OnShowLineAndSphereFirstTime();
	}

	public void MoveInTable()
	{
		if(oldAllIsSleeping != allIsSleeping)
		{
			SetOnChengSleeping();
			cueFSMController.setInMove();
			if(allIsSleeping)
			{
				if(ServerController.serverController)
				{
					gameManager.StartCalculateShotTime();
				}
			}
			return;
		}
		if(!ServerController.serverController || ((ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat )&& networkAllIsSleeping))
		{
			if(menu.GetButtonDown() && CheckNonPowerShot())
			{
				Ray ray = currentCamera.ScreenPointToRay(menu.GetScreenPoint());
				RaycastHit hit;
				if(Physics.SphereCast(ray, 5f * ballRadius, out hit, 1000f, mainBallMask))
				{
					OnSelectBall(ballController.transform.position);
					if(ServerController.serverController)
					{
						if(ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat )
						{
							ServerController.serverController.SendRPCToServer("OnSelectBall", ServerController.serverController.otherNetworkPlayer, ballController.transform.position);
						}
					}
				}
			}
		}
		if(allIsSleeping && canDrawLinesAndSphere && !shotingInProgress)
		{
			DrawLinesAndSphere();
		}
		canDrawLinesAndSphere = true;
	}

	public void MoveBall()
	{
		if(ballIsOut)
		{
			OnBallIsOut(false);
		}
		if(ballController.ballIsSelected)
		{
			if(!ServerController.serverController || ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat )
			{
				if(menu.MouseIsMove)
				{
					OnMoveBall();
				}
				
			}
			if(ServerController.serverController && !ServerController.serverController.isMyQueue && !MenuControllerGenerator.controller.hotseat)
			{
				ballController.transform.position = Vector3.Lerp(ballController.transform.position, ballMovePosition, 10f * Time.deltaTime);
			}
		}
		if(ballController.ballIsSelected && menu.GetButtonUp())
		{
			OnUnselectBall();
			if(ServerController.serverController)
			{
				if(ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat )
				{
					ServerController.serverController.SendRPCToServer("OnUnselectBall", ServerController.serverController.otherNetworkPlayer);
				}
			}
		}
	}

	public void InMove()
	{
		CheckAllIsSleeping();
		if(oldAllIsSleeping != allIsSleeping)
		{
			SetOnChengSleeping();
			if(allIsSleeping)
			{
				StopCoroutine("WaitAndShowLineAndSphere");
				StartCoroutine("WaitAndShowLineAndSphere", false);
				if(ServerController.serverController)
				{
					gameManager.StartCalculateShotTime();
				}
			}else
			{
				HideLineAndSphere();
			}
			foreach(BallController item in ballControllers)
			{
				item.inMove = !allIsSleeping;
			}
		}
		if(allIsSleeping && !shotingInProgress&& !ballIsOut)
		{
			DrawLinesAndSphere();
		}

		//ゴーストの表示不具合対策
		if(!allIsSleeping &&ballController.ballReflaction != null)
		{
			ballController.ballReflaction.parent.localScale *= -1;
			ballController.ballReflaction.parent.localScale *= -1;
		}
	}

	public void OnSelectBall(Vector3 ballPosition)
	{
		ballYPos = ballController.transform.position.y;
		HideLineAndSphere();
		MenuControllerGenerator.controller.canControlCue =false;
		ballMovePosition = ballPosition;
		ballSelectPosition = ballPosition;
		ballCurrentPosition = ballSelectPosition;
		ballController.ballIsSelected = true;
		canMoveBall = true;
		
		cueFSMController.setMoveBall();
	}

	private void OnMoveBall(){
		Transform startCube = isFirsTime?StartCube:MoveCube;
		Ray ray = currentCamera.ScreenPointToRay(menu.GetScreenPoint());
		RaycastHit hit;
		if(Physics.SphereCast(ray, 1f * ballRadius, out hit, 1000f, canvasAndBallMask))
		{
			VectorOperator.MoveBallInQuad(startCube, ballRadius, hit.point, ref ballCurrentPosition);
			ballController.transform.position = ballCurrentPosition + 1.5f * ballRadius * Vector3.up;
			ballController.UpdateReflaction();
			if(ServerController.serverController)
			{
				if(ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat )
				{
					sendTime += Time.deltaTime;
					if(sendTime > 0.1f)
					{
						sendTime = 0f;
						ServerController.serverController.SendRPCToServer("SetOnMoveBall", ServerController.serverController.otherNetworkPlayer, ballController.transform.position);
					}
				}
			}
		}
	}

	public void OnUnselectBall()
	{		
		MenuControllerGenerator.controller.canControlCue = true;
		Ray ray = new Ray(ballController.transform.position + 3f * ballRadius * Vector3.up,  - Vector3.up);
		RaycastHit hit;
		if(Physics.SphereCast(ray, 1f * ballRadius, out hit, 1000f, canvasAndBallMask))
		{
			hitCanvas = hit.collider.gameObject.layer == LayerMask.NameToLayer("Canvas");	
		}else
		{
			hitCanvas = false;
		}
		ballController.ballIsSelected = false;
		canMoveBall = false;

		cueFSMController.setMoveInTable();
		
		if(hitCanvas)
		{
			transform.position = ballController.transform.position;
		}else
		{
			ballController.RessetPosition(ballSelectPosition, true);
		}

		//reset y	
		ballController.transform.position = new Vector3(ballController.transform.position.x, ballYPos, ballController.transform.position.z);
		ballController.bodyInitializer.position = ballController.transform.position;
		ballController.GetComponent< Collider >().enabled = true;
		
		if(ServerController.serverController && ServerController.serverController.isMyQueue && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
		{
			ServerController.serverController.SendRPCToServer("ForceSetBallMove", ServerController.serverController.otherNetworkPlayer, ballController.id, ballController.transform.position);	
		}
		StopCoroutine("WaitAndShowLineAndSphere");
		StartCoroutine("WaitAndShowLineAndSphere", true);
	}

	private void CheckAllIsSleeping() 
	{
		if(checkInProgress)return;
		checkOthersIsSleeping =  thenInshoting;
		checkAllIsSleeping = thenInshoting;
		if(thenInshoting)
		{
			foreach(BallController item in ballControllers)
			{
				if(item != ballController)checkOthersIsSleeping = checkOthersIsSleeping && item.IsSleeping();
			}
			checkAllIsSleeping = checkOthersIsSleeping && (ballController.IsSleeping() || ballController.ballIsOut);			
			StartCoroutine(WaitAndCheckAllIsSleeping());
		}
		if(!checkAllIsSleeping)
		{
			ballsAudioPlayingCount = 0;
			foreach(BallController item in ballControllers)
			{
				if( item.GetComponent< AudioSource >().isPlaying)
				{
					ballsAudioPlayingCount++;
				}
			}
		}
	}

	private IEnumerator WaitAndCheckAllIsSleeping() 
	{
		checkInProgress = true;
		yield return new WaitForSeconds(1f);
		bool _allIsSleeping =  thenInshoting;
		bool _othersSleeping =  thenInshoting;
		foreach(BallController item in ballControllers)
		{
			if(item != ballController)
			{
				_othersSleeping = _othersSleeping && item.IsSleeping();
				_allIsSleeping = _allIsSleeping && item.IsSleeping();
			}else
			{
				_allIsSleeping = _allIsSleeping && (ballController.IsSleeping() || ballController.ballIsOut);
			}
		}
		if(_allIsSleeping == checkAllIsSleeping)
		{		
			allIsSleeping = _allIsSleeping;
		}
		if(_othersSleeping == checkOthersIsSleeping)
		{		
			othersSleeping = _othersSleeping;
		}

		checkInProgress = false;
	}
	
	public void CreateAndSortBalls()
	{
		Vector3 parentPos = ballsParent.position;
		Transform parentTransform = ballsParent.parent;
		DestroyImmediate(ballsParent.gameObject);
		ballsParent = new GameObject("Balls").transform;
		ballsParent.position = parentPos;
		ballsParent.parent = parentTransform;
		ballRadius = 0.5f * ballControllerPrefab.transform.lossyScale.x;
		float distance = ballRadius + ballsDistance;
		ballsCount = ballTextures.Length;
		ballControllers = new List<BallController>(0);
		startBallControllers = new BallController[ballsCount];
		for(int i = 0; i < ballsCount; i++)
		{
			BallController ball = null;
			float deltaX = deltaPositions[i].x;
			float deltaZ = deltaPositions[i].y;
			Vector3 ballPos  = i==0? mainBallPoint.position : (firstBallPoint.position + new Vector3(deltaX * Mathf.Sqrt(Mathf.Pow(2f * distance, 2f) - Mathf.Pow(distance, 2f)), 0f ,deltaZ * distance));
			ball = Instantiate(ballControllerPrefab);
			ball.transform.position = ballPos;
			ball.transform.parent = ballsParent;
			BodyInitializer bodyInitializer = ball.gameObject.AddComponent< BodyInitializer >();
			bodyInitializer.ball = true;
			bodyInitializer.InitializeBodies();
			ballControllers.Add(ball);
			startBallControllers[i] = ball;
		}
	}
	
	private void SetGUI()
	{
		for(int i = 0; i < gui8BallList.Count; i++)
		{
			gui8BallList[i].SetActive(gameMode == GameMode.Ball8);
		}
		for(int i = 0; i < gui9BallList.Count; i++)
		{
			gui9BallList[i].SetActive(gameMode == GameMode.Ball9);
		}
		stageMode.SetActive(gameMode == GameMode.Stage && !SaveData.Tutorial);
	}

	public void ShowFoul()
	{
		foulObject.SetActive(false);
		foulObject.SetActive(true);
	}

	public void SetGameMode()
	{
		if(ServerController.serverController != null)
		{
			ServerController.serverController.OnChangeQueueEvent += OnChangeQueue;
		}
		InitNgBoardList();
		gameMode = SaveData.Mode8Ball? GameMode.Ball8 : GameMode.Ball9;
		if(StageManager.ModeStage){gameMode = GameMode.Stage;}
		HelpManager.Type type = HelpManager.Type.None;
		if(gameMode == GameMode.Ball8)
		{
			Random8Ball(ballControllers);
			type = HelpManager.Type.Ball8;
		}else if(gameMode == GameMode.Ball9)
		{
			Random9Ball(ballControllers);
			type = HelpManager.Type.Ball9;
		}else if(gameMode == GameMode.Stage)
		{
			StageCreate();
			if(SaveData.Tutorial)
			{
				type = HelpManager.Type.Tutorial;
			}else if(!StageManager.ModeDaily)
			{
				type = HelpManager.Type.NormalStage;
			}
		}
		SetGUI();
		if((ServerController.serverController != null && !ServerController.serverController.masterServerGUI.training) || gameMode == GameMode.Stage)
		{
			bool useSkip = type != HelpManager.Type.Tutorial;
			bool isOpen = MainManager.Instance.helpManager.Show(type, useSkip, () =>
			{
				CueStop = false;
			});
			if(isOpen)
			{
				CueStop = true;
			}
		}

	}

	private void OnChangeQueue(bool myTurn)
	{
		if(gameMode == GameMode.Ball9)
		{
			gameManager.ballType = myTurn? 1 : -1;
		}
	}

	private void OnDestroy()
	{
		if(ServerController.serverController != null)
		{
			ServerController.serverController.OnChangeQueueEvent -= OnChangeQueue;
		}
	}

	public void StageCreate()
	{
		StageData stageData = StageManager.GetStageData();
		dStageNo.text = "Stage " + stageData.stageNo;
		moveNumMax = moveNumCurrent = stageData.moves;
		needStar1 = stageData.score;
		needStar2 = stageData.star1;
		needStar3 = stageData.star2;
		if(needStar3 > 0)
		{
			Vector3 pos = star1Image.transform.localPosition;
			pos.x = starWidth * needStar1 / (float)needStar3 - starWidth * 0.5f;
			star1Image.transform.localPosition = pos;
			pos.x = starWidth * needStar2 / (float)needStar3 - starWidth * 0.5f;
			star2Image.transform.localPosition = pos;
			star3Image.sprite = star2Image.sprite = star1Image.sprite = starOffSprite;
		}else
		{
			star1Image.gameObject.SetActive(false);
			star2Image.gameObject.SetActive(false);
			star3Image.gameObject.SetActive(false);
		}

		bool triangle = true;
		Vector3 ballCenter = triangle? centerPoint.position : firstBallPoint.position;
		ballCenter.y = firstBallPoint.position.y;

		SetNgBoardList(stageData.ngList);

		for(int i = 1; i < ballControllers.Count; i++)
		{
			ballControllers[i].gameObject.SetActive(false);
		}
		ballRadius = 0.5f * ballControllerPrefab.transform.lossyScale.x;
		float newBallRadius = ballRadius + ballsDistance;

		BallController mainBall = startBallControllers[0];
		mainBall.transform.position = GetBallPos(ballCenter, newBallRadius, stageData.mainBall.y, stageData.mainBall.x);
		BodyInitializer bodyInitializer = mainBall.gameObject.AddComponent< BodyInitializer >();
		bodyInitializer.ball = true;
		bodyInitializer.InitializeBodies();

		ballsCount = stageData.ballList.Count;
		ballControllers = new List<BallController>(0);
		ballControllers.Add(startBallControllers[0]);
		startBallControllers = new BallController[ballsCount + 1];
		for(int i = 0; i < ballsCount; i++)
		{
			BallController ball = null;
			float deltaZ = stageData.ballList[i].y;
			float deltaX = stageData.ballList[i].x;
			Vector3 ballPos  = GetBallPos(ballCenter, newBallRadius, deltaZ, deltaX);
			ball = Instantiate(ballControllerPrefab);
			ball.transform.position = ballPos;
			ball.transform.parent = ballsParent;
			ball.name = "StageBall_" + i;
			ball.gameObject.layer = LayerMask.NameToLayer("Ball");
			ball.ballType = 1;
			ball.id = i;
			ball.cueController = this;
			Texture2D texture = null;
			switch((StageData.Ball.Type)stageData.ballList[i].type)
			{
			case StageData.Ball.Type.Black:
				texture = blackTexture;
				break;
			case StageData.Ball.Type.Red:
				texture = redTexture;
				ball.addMoveNum = 1;
				break;
			case StageData.Ball.Type.Blue:
				texture = blueTexture;
				ball.addMoveNum = -1;
				break;
			default:
			{
				int j = stageData.ballList[i].type;
				if(j<=0){j = 1;}
				if(ballTextures.Length > j)
				{
					texture = ballTextures[j];
					ball.isStageTarget = true;
				}
			}
			break;
			}
			ball.GetComponent< Renderer >().material.mainTexture = texture;
			if(ball.ballReflaction != null)
			{
				ball.ballReflaction.GetComponent< Renderer >().material.mainTexture = texture;
				ball.ballReflaction.parent = ballsReflactionParent;
				ball.ballReflaction.localScale = ball.transform.localScale;
			}
			bodyInitializer = ball.gameObject.AddComponent< BodyInitializer >();
			bodyInitializer.ball = true;
			bodyInitializer.InitializeBodies();
			ballControllers.Add(ball);
			startBallControllers[i + 1] = ball;
		}
	}

	private Vector3 GetBallPos(Vector3 centerPos, float newBallRadius, float deltaX, float deltaZ)
	{
		return centerPos + new Vector3(deltaX * Mathf.Sqrt(Mathf.Pow(2f * newBallRadius, 2f) - Mathf.Pow(newBallRadius, 2f)), 0f ,deltaZ * newBallRadius);
	}

	private void UpdateStage()
	{
		if(gameMode != GameMode.Stage){return;}
		moveNumText.text = moveNumCurrent.ToString();
		if(score != scoreDisp)
		{
			if(scoreDisp < score)
			{
				scoreDisp += scoreSpeed;
				if(scoreDisp > score){scoreDisp = score;}
			}else if(scoreDisp > score)
			{
				scoreDisp -= scoreSpeed;
				if(scoreDisp < score){scoreDisp = score;}
			}
			star1Image.sprite = (score >= needStar1)? starOnSprite : starOffSprite;
			star2Image.sprite = (score >= needStar2)? starOnSprite : starOffSprite;
			star3Image.sprite = (score >= needStar3)? starOnSprite : starOffSprite;
		}
		if(needStar3 > 0)
		{
			scoreMeterImage.fillAmount = scoreDisp / needStar3;
		}else
		{
			scoreMeterImage.fillAmount = 1f;
		}
		scoreText.text = ((int)scoreDisp).ToString()
			+ ((needStar1 > 0 && needStar1 > (int)scoreDisp)? "/" + needStar1 : string.Empty);

		ChangeTargetTutorial();
	}

	public void StageBallInPocket(BallController bc, int holleId)
	{
		if(gameMode != GameMode.Stage){return;}
		bool ng = false;
		bool foul = false;
		for(int i = 0, max = ngBoardList.Count; i < max; i++)
		{
			if(i + 1 == holleId && ngBoardList[i] != null && ngBoardList[i].gameObject.activeSelf)
			{
				ShowFoul();
				foul = true;
				AddScore(NgMinusScore * 2, ScoreEffectType.Ng);
				ng = true;
				forceComboFalse = true;
				break;
			}
		}
		if(!ng)
		{
			AddMoveNum(bc.addMoveNum);
		}
		if(bc.isMain)
		{
			ShowFoul();
			foul = true;
			AddScore(FoulMinusScore, ScoreEffectType.Foul);
		}else if(!ng && bc.isStageTarget)
		{
			if(isStageFirstShot)
			{
				AddScore(BreakInScore, ScoreEffectType.BreakIn);
			}
			AddScore(PocketInScore, ScoreEffectType.Nice);
			float scoreBase = PocketInScore * 1f;
			if(comboNum > 0)
			{
				AddScore((int)(scoreBase * (ComboBonusScore * comboNum)), ScoreEffectType.Combo);
			}
			if(bc.combinationCount > 0)
			{
				AddScore((int)(scoreBase * (CombinationBonusScore * bc.combinationCount)), ScoreEffectType.CombinationShot);
			}
			if(oneShotInCount > 0)
			{
				AddScore((int)(scoreBase * (OnShotBonusScore * oneShotInCount)), ScoreEffectType.Excellent);
			}
			oneShotInCount++;
			combo = true;
		}
		if(foul)
		{
			PlaylogManager.SetPlayLogSaveAdd(PlaylogManager.Type.FoulCount, 1);
		}
	}

	public void Mode89BallInPocket(BallController bc)
	{
		if(gameMode == GameMode.Stage){return;}
		if(!bc.isMain)
		{
			oneShotIn89Count++;
		}
	}

	public void AddScore(int num, ScoreEffectType type)
	{
		score += num;
		if(score < 0)
		{
			score = 0;
		}
		if(score >= needStar1)
		{
			starNum = 1;
		}
		if(score >= needStar2)
		{
			starNum = 2;
		}
		if(score >= needStar3)
		{
			starNum = 3;
		}
		scoreSpeed = Mathf.Abs(score - scoreDisp) / ScoreTime;
		if(scoreSpeed <= 1f){scoreSpeed = 1f;}
		CreateScoreEffect(type, num);
	}

	private void CheckStageResult()
	{
		if(gameMode != GameMode.Stage){return;}
		PlaylogManager.SetShootLog(IsBreakShot(), OneShotShootCount());
		bool clear = true;
		BallController bc = null;
		for(int i = 0, max = ballControllers.Count; i < max; i++)
		{
			bc = ballControllers[i];
			if(bc == null){continue;}
			if(bc.isStageTarget){clear = false;}
			bc.combinationCount = 0;
		}
		if(needStar1 > score){clear = false;}
		AddMoveNum(0, !clear);
		if(clear)
		{
			StageResultShow(true);
		}
		if(forceComboFalse)
		{
			combo = false;
		}
		if(combo)
		{
			comboNum++;
		}else
		{
			comboNum = 0;
		}
		combo = false;
		forceComboFalse = false;
		oneShotInCount = 0;
		oneShotIn89Count = 0;
		isStageFirstShot = false;
	}

	private void AddMoveNum(int num, bool showResult = false)
	{
		if(gameMode != GameMode.Stage || SaveData.Tutorial){return;}
		moveNumCurrent += num;
		if(moveNumCurrent <= 0)
		{
			moveNumCurrent = 0;
			if(showResult)
			{
				ShowContinue();
			}
		}
	}

	private int GetContinueValue()
	{
		return ContinueValue + continueNum * ContinueValueUp;
	}

	private void ShowContinue()
	{
		CueStop = true;
		stageResult.SetHeaderParent(true);
		continueCanvas.SetActive(true);
		continueValue.text = GetContinueValue().ToString();
	}

	public void BuyContinue()
	{
		int value = GetContinueValue();
		if(SaveData.Coin >= value)
		{
			SaveData.Coin -= value;
			AddMoveNum(1);
			continueNum++;
			CueStop = false;
			continueCanvas.SetActive(false);
			stageResult.SetHeaderParent(false);
			ButtonSound.DecisionStatic();
			MainManager.InsertHstItem(MainManager.ItemType.Continue, MainManager.GetPlace.BuyCoin, SaveData.Coin + value, SaveData.Coin, 0, StageManager.ModeDaily ? StageManager.DailyStageNo : StageManager.StageNo, StageManager.ModeDaily ? 3 : 2);
		}else
		{
			stageResult.OpenCoinShop();
			ButtonSound.PlayStatic(true);
		}
	}

	public void StageResultShow(bool clear)
	{
		CueStop = true;
		continueCanvas.SetActive(false);
		if(clear)
		{
			if(SaveData.Tutorial)
			{
				TutorialEnd();
				ResultHide();
			}else
			{
				StartCoroutine(ClearAnimation());
			}
		}else
		{
			StageResultShowFinish(clear);
		}
	}

	private void StageResultShowFinish(bool clear)
	{

		stageResult.Show(clear, starNum, score, moveNumTotal);
		ResultHide();
		InsertHstPlay(clear);
		adLoading.ShowResultInterstitial();
	}

	private void InsertHstPlay(bool win)
	{
		int remainBall = 0;
		if(ballControllers != null)
		{
			BallController bc = null;
			for(int i = 0, max = ballControllers.Count; i < max; i++)
			{
				bc = ballControllers[i];
				if(bc == null || !bc.isStageTarget || bc.ballIsOut){continue;}
				remainBall++;
			}
		}

        new JsonController<JsonBase>( URL.InsertHstPlay,
                                     null,
                                     null,
                                     "generate_id", MainManager.User.GenerateId
                                     , "game_mode", (int)PlaylogManager.GetGameMode()
                                     , "stage_no", (StageManager.ModeStage? StageManager.ModeDaily ? StageManager.DailyStageNo : StageManager.StageNo : 0).ToString()
                                     , "star", win? starNum.ToString() : "0"
                                     , "score", score.ToString()
                                     , "continue_num", continueNum.ToString()
                                     , "rest_ball_num", remainBall.ToString()
                                     , "move_max", moveNumMax.ToString()
                                     , "move_rest", moveNumCurrent.ToString()
                                     , "move_total", moveNumTotal.ToString()
                                     , "result", win? 0 : 1
                                     , "cpu", StageManager.ModeStage? 0 : (SaveData.CPU? 1 : 0)
                                     , "play_time", (int)playTime
                                     , "play_order", MasterServerGUI.First? 0 : 1
                                     , "app_ver", 11.ToString()
                                     , "iOS", 0 );
	}

	private void ResultHide()
	{
		resultHide = true;
		SetCueMask(false);
		OnHideLineAndSphere();
	}

	private IEnumerator ClearAnimation()
	{
		resultTapFilter.SetActive(true);
		AddScore(moveNumCurrent * ClearMoveScore, ScoreEffectType.ClearBonus);
		ResultHide();
		yield return new WaitForSeconds(2f);
		StageResultShowFinish(true);
		yield return null;
	}

	public void StageNext()
	{
		StageManager.NextTap = true;
		GoHome();
	}

	public void StageRetry()
	{
		if(stageResult.CheckRetry()){Retry();}
	}

	public void StageCustomize()
	{
		StageManager.CustomizeTap = true;
		GoHome();
	}

	public void DebugStageNoAdd(int addNum)
	{
		int newNo = StageManager.StageNo + addNum;
		if(newNo > StageManager.StageMax)
		{
			newNo = 1;
		}else if(newNo < 1)
		{
			newNo = StageManager.StageMax;
		}
		StageManager.StageNo = newNo;
		Retry();
	}

	private void Random8Ball(List<BallController> ballList)
	{
		List<BallController> ballRandomList = new List<BallController>();
		List<Vector3> posList = new List<Vector3>();
		List<Vector3> posUpCornerList = new List<Vector3>();
		for(int i = 1; i < ballList.Count; i++)
		{
			if(i == 8){continue;}
			BallController item = ballList[i];
			if(item == null){continue;}
			ballRandomList.Add(item);
			Vector3 pos = item.transform.position;
			if(i == 11 || i == 15)
			{
				posUpCornerList.Add(pos);
			}else
			{
				posList.Add(pos);
			}
		}

		bool setIn7 = false;
		bool setOut7 = false;
		for(int i = ballRandomList.Count - 1; i >= 0; i--)
		{
			int ballIndex = UnityEngine.Random.Range(0, ballRandomList.Count);
			BallController item = ballRandomList[ballIndex];
			ballRandomList.RemoveAt(ballIndex);
			if(item == null){continue;}
			Vector3 pos = Vector3.zero;
			if(item.id < 8 && setIn7 == false)
			{
				setIn7 = true;
				int posIndex = UnityEngine.Random.Range(0, posUpCornerList.Count);
				pos = posUpCornerList[posIndex];
				posUpCornerList.RemoveAt(posIndex);
			}else if(item.id > 8 && setOut7 == false)
			{
				setOut7 = true;
				int posIndex = UnityEngine.Random.Range(0, posUpCornerList.Count);
				pos = posUpCornerList[posIndex];
				posUpCornerList.RemoveAt(posIndex);
			}else
			{
				int posIndex = UnityEngine.Random.Range(0, posList.Count);
				pos = posList[posIndex];
				posList.RemoveAt(posIndex);
				
			}
			item.transform.position = pos;
			BodyInitializer bodyInitializer = item.gameObject.GetComponent< BodyInitializer >();
			bodyInitializer.ball = true;
			bodyInitializer.InitializeBodies();
		}
	}

	public void Random9Ball(List<BallController> ballList)
	{
		List<BallController> ballRandomList = new List<BallController>();
		List<Vector3> posList = new List<Vector3>();
		Vector3 upCordPos = Vector3.zero;
		startBallControllers = new BallController[ContinueValue];
		for(int i = 0; i < ContinueValue; i++)
		{
			BallController item = ballList[i];
			if(item == null){continue;}
			startBallControllers[i] = item;
		}
		for(int i = 2; i < ballList.Count; i++)
		{
			BallController item = ballList[i];
			if(item == null){continue;}
			if(i == 8)
			{
				upCordPos = item.transform.position;
			}else if(i == 2 || i == 3||i == 4||i == 5||i == 6||i == 9||i == 13)
			{
				posList.Add(item.transform.position);
			}


			if(i == 9)
			{
				item.transform.position = upCordPos;
				BodyInitializer bodyInitializer = item.gameObject.GetComponent< BodyInitializer >();
				bodyInitializer.ball = true;
				bodyInitializer.InitializeBodies();
			}
		}
		for(int i = ballList.Count - 1; i >= 2; i--)
		{
			BallController item = ballList[i];
			if(item == null){continue;}
			if(i <= 8)
			{
				ballRandomList.Add(item);
			}else if(i > 9)
			{
				item.gameObject.SetActive(false);
				ballList.Remove(item);
			}
		}

		for(int i = ballRandomList.Count - 1; i >= 0; i--)
		{
			int ballIndex = UnityEngine.Random.Range(0, ballRandomList.Count);
			BallController item = ballRandomList[ballIndex];
			ballRandomList.RemoveAt(ballIndex);
			if(item == null){continue;}
			Vector3 pos = Vector3.zero;
			int posIndex = UnityEngine.Random.Range(0, posList.Count);
			pos = posList[posIndex];
			posList.RemoveAt(posIndex);
			item.transform.position = pos;
			BodyInitializer bodyInitializer = item.gameObject.GetComponent< BodyInitializer >();
			bodyInitializer.ball = true;
			bodyInitializer.InitializeBodies();
		}
		SetGui9BallAuto();
		if(gameManager!=null)
		{
			gameManager.tableIsOpened = false;
			if(ServerController.serverController != null)
			{
				OnChangeQueue(ServerController.serverController.isMyQueue);
			}
		}
	}

	public void SetGui9BallAuto()
	{
		if(gameMode != GameMode.Ball9){return;}
		BallController bc = null;
		for(int i = 1, max = ballControllers.Count; i < max; i++)
		{
			bc = ballControllers[i];
			if(bc == null){continue;}
			bc.ballType = -1;
			bc.isBlack = (bc.id == 9);
		}
		for(int i = 1, max = ballControllers.Count; i < max; i++)
		{
			bc = ballControllers[i];
			if(bc == null || bc.ballIsOut){continue;}
			bc.ballType = 1;
			SetGui9Ball(bc.id);
			if(bc.id == 9)
			{
				gameManager.remainedBlackBall = true;
				gameManager.otherRemainedBlackBall = true;
				gameManager.afterRemainedBlackBall = true;
				gameManager.afterOtherRemainedBlackBall = true;
			}
			break;
		}
	}

	private void SetGui9Ball(int id)
	{
		nowBallId = id;
		gui9Ball.id = id;
		gui9Ball.GetComponent< Renderer >().material.mainTexture = ballTextures[id];
		gui9Ball.GetComponent< Renderer >().enabled = true;
	}

	public void FreeResultShow(bool player1Win, bool isMyQueue)
	{
		CueStop = true;
		freeResult.Show(player1Win, moveNumTotal, (!isTurnChange && isMyQueue), IsBreakShot() && isMyQueue);
		ResultHide();
		InsertHstPlay(player1Win);
		adLoading.ShowResultInterstitial();
	}

	private bool IsBreakShot()
	{
		if(StageManager.ModeStage)
		{
			return isStageFirstShot;
		}
		return gameManager.isFirstShot;
	}

	private int OneShotShootCount()
	{
		if(StageManager.ModeStage)
		{
			return oneShotInCount;
		}
		return oneShotIn89Count;
	}

	private void SortBalls()
	{
		for(int i = 0; i < ballsCount; i++)
		{
			BallController item = startBallControllers[i];
			item.name = "Ball_" + i;
			item.isMain = (i == 0);
			if(i == 0)
			{
				item.ballType = 0;
				ballController = item;
				ballController.gameObject.layer = LayerMask.NameToLayer("MainBall");
			}else
			{
				item.gameObject.layer = LayerMask.NameToLayer("Ball");
				if(i == 8)
				{
					item.isBlack = true;
					item.ballType = 2;
				}else if(i >= 1 && i <= 7)
				{
					item.ballType = 1;
				}else
				{
					item.ballType = -1;
				}
			}
			item.id= i;
			item.cueController = this;
			item.GetComponent< Renderer >().material.mainTexture = ballTextures[i];
			if(item.ballReflaction != null)
			{
				item.ballReflaction.GetComponent< Renderer >().material.mainTexture = ballTextures[i];
				item.ballReflaction.parent = ballsReflactionParent;
				item.ballReflaction.localScale = item.transform.localScale;
			}
		}
	}
	
	private IEnumerator WaitAndShowLineAndSphere(bool isFirst)
	{		
		yield return new WaitForEndOfFrame();
		while(ballIsOut){yield return null;}
		if(ServerController.serverController)
		{
			while(!networkAllIsSleeping){yield return null;}
		}
		if(allIsSleeping)
		{
			ShowLineAndSphere(isFirst);
		}
	}

	public void OnBallIsOut(bool isOut)
	{
		ballIsOut = isOut;
		ballController.ballIsOut = ballIsOut;
	}
	
	private void SetOnChengSleeping()
	{
		
		oldAllIsSleeping = allIsSleeping;
	}
	
	private void DrawLinesAndSphere()
	{
		if(!ServerController.serverController || ((ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat) && networkAllIsSleeping))
		{
			CheckBallTap();
		}
		if(!ballController.ballIsSelected && allIsSleeping)
		{
			if(!ServerController.serverController || networkAllIsSleeping || MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat)
			{
				OnDrawLinesAndSphere();
			}
		}
	}

	private IEnumerator WaitAndUncheckForceSlider()
	{
		yield return new WaitForSeconds(0.3f);
		if(!cueForceisActive)
		{
			inTouchForceSlider = false;
		}
	}

	private IEnumerator WaitAndRotateCue(Vector3 hitPoint)
	{
		yield return new WaitForSeconds(0.1f);
		if(MenuControllerGenerator.controller.canRotateCue)
		{
			cuePivot.LookAt(hitPoint + ballRadius * Vector3.up);
		}
	}
	
	private void ControleCueThenDraw()
	{
		bool touch = SaveData.TouchMode && MenuControllerGenerator.controller.isTouchScreen && CheckNonPowerShot();
		if(MenuControllerGenerator.controller.canControlCue && !CueStop)
		{
			if(!MenuControllerGenerator.controller.isTouchScreen || menu.GetButton())
			{
				if(!menu.GetButtonUp() || touch)
				{
					Ray ray = currentCamera.ScreenPointToRay(menu.GetScreenPoint());
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit, 1000f, canvasMask))
					{
						if(menu.GetButtonDown() && allIsSleeping)
						{
#if UNITY_ANDROID
							if(touch)
							{
								inTouchForceSlider = true;
								StartCoroutine(WaitAndUncheckForceSlider());
							}else
							{
								cue2DStartPosition = hit.point;
								screenStartPosition = menu.GetScreenPoint();
							}
#else
							cue2DStartPosition = hit.point;
							screenStartPosition = menu.GetScreenPoint();
#endif
						}
						if(!menu.GetButton() || MenuControllerGenerator.controller.isTouchScreen)
						{
							if(!menu.GetButtonUp() && allIsSleeping && !inTouchForceSlider)
							{
#if UNITY_ANDROID
								if(touch && !TutorialFirstShot())						
								{
									Vector3 center = currentCamera.WorldToScreenPoint(cuePivot.position);
									float deltaY = menu.GetScreenPoint().y - center.y > 0f? 1f : -1f;
									float deltaX = menu.GetScreenPoint().x - center.x > 0f? 1f : -1f;
									float speed = deltaY * menu.MouseScreenSpeed.x - deltaX * menu.MouseScreenSpeed.y;
									touchRotateAngle = Mathf.Lerp(touchRotateAngle, touchSensitivity * speed * Mathf.Abs(speed) * Time.deltaTime, 10f * Time.deltaTime);									
									cuePivot.Rotate(Vector3.up, touchRotateAngle);								
								}
#else						
								//PCエディタ用
								if(touch && (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)))
								{
									Vector3 center = currentCamera.WorldToScreenPoint(cuePivot.position);
									float deltaY = menu.GetScreenPoint().y - center.y > 0f? 1f : -1f;
									float deltaX = menu.GetScreenPoint().x - center.x > 0f? 1f : -1f;
									float speed = deltaY * menu.MouseScreenSpeed.x - deltaX * menu.MouseScreenSpeed.y;
									touchRotateAngle = Mathf.Lerp(touchRotateAngle, touchSensitivity * speed * Mathf.Abs(speed) * Time.deltaTime, 10f * Time.deltaTime);									
									cuePivot.Rotate(Vector3.up, touchRotateAngle);								
								}
								
#endif
								cueDisplacement = 0f;
							}
						}
						if(menu.GetButton())
						{
							if(!touch)
							{
								if(powerMode)
								{
									Vector3 endPos = menu.GetScreenPoint();
									float deltaY = screenStartPosition.y - endPos.y;
									if(deltaY > 0)
									{
										cueDisplacement = deltaY * 0.05f;
									}else
									{
										cueDisplacement = 0;
									}
								}else if(!shotMode)
								{
									cueDisplacement = Vector3.Distance(cue2DStartPosition, hit.point) * 0.1f;
								}
								if(Mathf.Abs(cueDisplacement) / cueMaxDisplacement < CueMinDisplacement)
								{
									cueDisplacement = 0f;
								}else
								{
									if(cueDisplacement > cueMaxDisplacement)
									{
										cueDisplacement = cueMaxDisplacement;
									}
									if(CheckNonPowerShot() && !TutorialFirstShot())
									{
										float deltaX = cue2DStartPosition.x - hit.point.x;
										float deltaZ = cue2DStartPosition.z - hit.point.z;
										Vector3 targetPos = cuePivot.position;
										targetPos.x += deltaX;
										targetPos.y = hit.point.y;
										targetPos.z += deltaZ;
										cuePivot.LookAt(targetPos + ballRadius * Vector3.up);
									}
								}
								float rate = cueDisplacement / cueMaxDisplacement;
								if(!powerMode)
								{
									rate = 0f;
								}
								powerMeter.fillAmount = rate;
								queImage.transform.localPosition = Vector3.down * (QueImageMoveY * rate);
								cueVerticalControll.cueForceValue = rate;
							}
							cueForceValue = 1f;
						}
					}
				}}
			if(menu.GetButtonUp())
			{
				MenuControllerGenerator.controller.canRotateCue = true;
				if(powerMode)
				{
					CheckShotCue();
				}
			}
		}else
		{
			cueDisplacement = 0f;
		}
		if(menu.GetButtonUp())
		{
			MenuControllerGenerator.controller.canControlCue = true;
			powerMode = false;
			setOK = false;
		}
	}

	public void CheckShotCue()
	{
		cueForceValue = Mathf.Clamp(cueDisplacement / cueMaxDisplacement, 0.01f, 1f);
		inTouchForceSlider = false;
		cueForceisActive = false;
		if(cueForceValue > CueMinDisplacement)
		{
			ShotCue();
		}else
		{
			cueForceValue = 1f;
			cueRotation.localPosition = cueRotationStrLocalPosition;
		}
#if UNITY_ANDROID
		if(MenuControllerGenerator.controller.isTouchScreen)
		{
			FindObjectOfType<CueForce>().Resset();
		}
#endif
	}

	private void SendCueControlToNetwork()
	{
		sendTime += Time.deltaTime;
		if(sendTime > 0.1f)
		{
			sendTime = 0f;
			if(cueRotationLocalPosition != cueRotation.localPosition || cuePivotLocalRotation != cuePivot.localRotation|| cuePivotVerticalRotation != verticalControl.localRotation)
			{
				cueRotationLocalPosition = cueRotation.localPosition;
				cuePivotLocalRotation = cuePivot.localRotation;
				ServerController.serverController.SendRPCToServer("SendCueControl", 
				                                                  ServerController.serverController.otherNetworkPlayer,
				                                                  cuePivot.localRotation,
				                                                  cueRotation.localPosition,
				                                                  new Vector3(rotationDisplacement.x, rotationDisplacement.y, 0f),
				                                                  cueVerticalControll.cueForceValue);
			}
		}
	}
	public void SetCueControlFromNetwork(Quaternion localRotation, Vector3 localPosition, Vector2 displacement, float verticalRotation)
	{
		cuePivotLocalRotation = localRotation;
		cueRotationLocalPosition = localPosition;
		cuePivotVerticalRotation = Quaternion.Euler(verticalRotation, 0f, 0f);
		cueBallPivotLocalPosition = new Vector3(displacement.x * cueBallPivot.radius, displacement.y * cueBallPivot.radius, (cueBallPivot.transform.localPosition.z));
		cueVerticalControll.slider.Value = verticalRotation;
		cueVerticalControll.cueForceValue = verticalRotation;
		rotationDisplacement = displacement;
	}
	private void SendCueControl(Quaternion localRotation, Vector3 localPosition, Quaternion cueVerticalRotation)
	{
		if(!cuePivot){return;}
		cuePivot.localRotation = Quaternion.Lerp(cuePivot.localRotation, localRotation, 10f * Time.deltaTime);
		cueRotation.localPosition = Vector3.Lerp(cueRotation.localPosition, localPosition, 10f * Time.deltaTime);
		cueBallPivot.transform.localPosition = Vector3.Lerp(cueBallPivot.transform.localPosition, cueBallPivotLocalPosition, 10f * Time.deltaTime);
		verticalControl.localRotation = Quaternion.Lerp(verticalControl.localRotation, cueVerticalRotation, 10f * Time.deltaTime);
	}

	public void OnDrawLinesAndSphere()
	{
		if(!transform){return;}
		if(!ServerController.serverController || ((ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat) && networkAllIsSleeping))
		{
			ControleCueThenDraw();
		}
		if(ServerController.serverController)
		{
			if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)
			{
				if(ServerController.serverController.isMyQueue)
				{
					SendCueControlToNetwork();
				}else
				{
					SendCueControl(cuePivotLocalRotation, cueRotationLocalPosition, cuePivotVerticalRotation);
				}
			}
			checkMyBall = false;
		}
		currentHitBallController = null;
		if(!transform){return;}
		if(allIsSleeping)
		{
			transform.position = ballController.transform.position;
		}
		float maxDisplacement = 0.075f;
		ballVelocityOrient = (VectorOperator.getProjectXZ(cuePivot.forward, true) - maxDisplacement * rotationDisplacement.x * cuePivot.right).normalized;
		float multiVel =  1f - Mathf.Sqrt(Mathf.Pow(rotationDisplacement.y, 2f) + Mathf.Pow(rotationDisplacement.x, 2f));
		multiVel = Mathf.Clamp(multiVel, 0.75f, 1f);
		ballShotVelocity = ballMaxVelocity * cueForceValue * multiVel * ballVelocityOrient;
		ballShotAngularVelocity = ballAngularVelocityCurve.Evaluate(cueForceValue) * Mathf.Pow(cueForceValue, 2f) * 350f * (Mathf.Clamp(rotationDisplacement.y, -1f, 1f) * cuePivot.right - rotationDisplacement.x * cuePivot.up);
		if(rotationDisplacement.y > -0.05f)
		{
			float maxSpin = 30f;
			ballShotAngularVelocity -= cueForceValue * maxSpin * Mathf.Abs(Vector3.Dot(verticalControl.forward, Vector3.up)) * rotationDisplacement.x * cuePivot.forward;
		}
		Ray ray = new Ray(cuePivot.position, ballVelocityOrient);
        RaycastHit hit;
		float radiusOffset = 0.95f;
		if(Physics.SphereCast(ray, radiusOffset * ballRadius, out hit, 1000f, wallAndBallMask))
		{		
			collisionSphere.position = hit.point + ballRadius * hit.normal;
			Vector3 horPositionVel = VectorOperator.getProjectXZ(ballShotVelocity, true);

			secondVelocity = VectorOperator.getBallVelocity(ballRadius, horPositionVel, collisionSphere.position, wallAndBallMask, 20f * ballRadius, ref hitBallVelocity, ref hitCollider,
			                                           rotationDisplacement.x);
			currentHitBallController = hitCollider.GetComponent<BallController>();
			ballCollisionLine.enabled = currentHitBallController && allIsSleeping;
			firstCollisionLine.SetVertexCount(2);
			firstCollisionLine.SetPosition(0,  ballController.transform.position);
			firstCollisionLine.SetPosition(1, collisionSphere.position);

			secondCollisionLine.SetVertexCount(2);
			secondCollisionLine.SetPosition(0, collisionSphere.position);
			float deltaSpeed = secondVelocity.magnitude / ballMaxVelocity;
			secondCollisionLine.SetPosition(1, collisionSphere.position + (deltaSpeed * ballLineLength + 0.7f * ballRadius) * secondVelocity.normalized);
			if(currentHitBallController)
			{
				ballCollisionLine.SetVertexCount(2);
				ballCollisionLine.SetPosition(0, currentHitBallController.transform.position);
				Vector3 diff = (currentHitBallController.transform.position - collisionSphere.position).normalized;
				float dotCueByBall = Mathf.Abs(Vector3.Dot(diff, cuePivot.forward));
				ballCollisionLine.SetPosition(1, currentHitBallController.transform.position + (dotCueByBall * ballLineLength + radiusOffset * ballRadius) *  diff);
			}else
			{
				ballCollisionLine.SetVertexCount(0);
			}
		}
		if(ServerController.serverController)
		{
			if((gameManager.tableIsOpened && (!currentHitBallController || !currentHitBallController.isBlack)) || (!currentHitBallController || (currentHitBallController.isBlack && gameManager.ballType != 0 &&
				((ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat) 
					? (
						gameManager.remainedBlackBall
						|| (!ServerController.serverController.isMyQueue 
								&& gameManager.otherRemainedBlackBall
								&& MenuControllerGenerator.controller.hotseat)
					  ) 
					: gameManager.otherRemainedBlackBall))))
			{
				checkMyBall = true;
			}else
			{
				checkMyBall = !currentHitBallController.isBlack &&
					(ServerController.serverController.isMyQueue? currentHitBallController.ballType == gameManager.ballType : !(currentHitBallController.ballType == gameManager.ballType));
			}
			
			if(oldCheckMyBall != checkMyBall)
			{
				oldCheckMyBall = checkMyBall; 
				collisionSphere.GetComponent< Renderer >().sharedMaterial.mainTexture = checkMyBall ? collisionBall : collisionBallRed;
			}
		}
	}

	private void HideLineAndSphere(){OnHideLineAndSphere();}

	public void OnHideLineAndSphere()
	{
		collisionSphere.GetComponent< Renderer >().enabled = false;
		firstCollisionLine.enabled = false;
		secondCollisionLine.enabled = false;
		ballCollisionLine.enabled = false;
	}

	private void ShowLineAndSphere (bool isFirst) 
	{
		if(ServerController.serverController)
		{
			if(ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.hotseat)
			{
				ServerController.serverController.SendRPCToServer("SendCueControl", 
				                                                  ServerController.serverController.otherNetworkPlayer,
				                                                  cuePivot.localRotation,
				                                                  cueRotationStrLocalPosition,
				                                                  Vector3.zero,
				                                                  0f);
			}
		}
		if(isFirst)
		{
			OnShowLineAndSphereFirstTime();
		}else
		{
			OnShowLineAndSphere();
		}
	}
	
	public void OnShowLineAndSphereFirstTime()
	{
		if(resultHide)return;
		MenuControllerGenerator.controller.canControlCue = true;
		cueForceValue = 1f;		
		collisionSphere.GetComponent< Renderer >().enabled = true;
		firstCollisionLine.enabled = true;
		secondCollisionLine.enabled = true;
		ballCollisionLine.enabled = true;
	}

	public void OnShowLineAndSphere () 
	{
		foreach(BallController item in ballControllers)
		{
			item.bodyInitializer.DeActivate();
		}
		OnShowLineAndSphereFirstTime();
	}

	IEnumerator WaitWhenResse(BallController item)
	{
		yield return new WaitForSeconds(0.5f);
		if(allIsSleeping)
		{
			item.GetComponent< Rigidbody >().Sleep();
		}
	}

	public void OnControlCue()
	{
		if(ServerController.serverController && !ServerController.serverController.isMyQueue && !MenuControllerGenerator.controller.hotseat && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)return;
		if(!cueBallPivot)return;
		verticalControl.localRotation = Quaternion.Euler(cueVerticalControll.cueForceValue, 0f, 0f);
		float deltaX = ballRadius * cueBallPivot.transform.localPosition.x/ cueBallPivot.radius;
		float deltaY = ballRadius * cueBallPivot.transform.localPosition.y / cueBallPivot.radius;
		if(Mathf.Abs(deltaX) < 0.15f){deltaX = 0;}
		if(Mathf.Abs(deltaY) < 0.15f){deltaY = 0;}
		rotationDisplacement = (1f/ ballRadius) * new Vector2(deltaX, deltaY);
		float deltaZ = -Mathf.Sqrt(Mathf.Clamp(Mathf.Pow(ballRadius, 2f) - (Mathf.Pow(deltaX, 2f) + Mathf.Pow(deltaY, 2f)), 0f, Mathf.Pow(ballRadius, 2f)));

		if(!shotingInProgress)
		{
			checkCuePosition = new Vector3(deltaX,deltaY,deltaZ);
		}
		cueRotation.localPosition = checkCuePosition - cueDisplacement * Vector3.forward;
	}

	private void ShotCue()
	{
		if(!allIsSleeping)return;
		if(ServerController.serverController && ServerController.serverController.isMyQueue && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
		{
			ServerController.serverController.SendRPCToServer("OnShotCue", ServerController.serverController.otherNetworkPlayer);
		}
		OnShotCue();
		if(!SaveData.Mode2D)
		{
			ReturnCamera3D();
		}
		powerMode = false;
		currentTargetId = 0;
	}
	
	public void OnShotCue()
	{
		if(!allIsSleeping)return;
		timeAfterShot = 0f;
		shotTime = 0f;
		isFirsTime = false;
		HideLineAndSphere();
		allIsSleeping = false;
		othersSleeping = false;
		inMove = true;
		shotingInProgress = true;
		thenInshoting = false;
		OnBallIsOut(false);
		StopCoroutine("WaitWhenAllIsSleeping"); 
		StartCoroutine("WaitWhenAllIsSleeping");
		SetCullingMask(false);
		moveNumTotal++;
		AddMoveNum(-1);
	}

	private void SetCullingMask(bool disp)
	{
		if(disp)
		{
			if(SaveData.Mode2D)
			{
				camera3DCue.cullingMask |= mainBallMask;
			}
		}else
		{
			camera3DCue.cullingMask &= ~mainBallMask;
		}
	}

	private void SetCueMask(bool disp)
	{
		cueDisp = disp;
		if(disp)
		{
			camera3D.cullingMask |= cueMask;
			camera3DCue.cullingMask |= cueMask;
			ResetPowerMeter();
		}else
		{
			camera3D.cullingMask &= ~cueMask;
			camera3DCue.cullingMask &= ~cueMask;
		}
	}

	private float shotTime;
	public bool cueDisp;
	
	IEnumerator WaitWhenAllIsSleeping()
	{
		if(ServerController.serverController)
		{
			if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)
				networkAllIsSleeping = false;
			gameManager.ballsInMove = true;
		}
		while(ballController.ballIsSelected || !allIsSleeping || ballIsOut || ballController.ballIsOut)yield return null;
		SetCullingMask(true);
		SetCueMask(true);
		if(!ServerController.serverController)
		{
			cueBallPivot.Reset();
			cueVerticalControll.Resset();
			cueVerticalControll.slider.Value = cueVerticalControll.slider.minValue;
			cueVerticalControll.cueForceValue = cueVerticalControll.slider.minValue;
			verticalControl.localRotation = Quaternion.Euler(cueVerticalControll.slider.minValue, 0f, 0f);
		}else
		{
			if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
			{
				ServerController.serverController.SendRPCToServer("OnChanghAllIsSleeping", ServerController.serverController.otherNetworkPlayer);
			}
			bool isMyQueue = ServerController.serverController.isMyQueue;
			if(gameManager.needToChangeQueue)
			{
				ServerController.serverController.isMyQueue = false;
				isTurnChange = true;
			}
			if(MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat )
			{
				networkAllIsSleeping = true;
			}
			if(isMyQueue || MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat )
			{
				if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
				{
					foreach(BallController item in ballControllers)
					{
						item.bodyInitializer.DeActivate(item.transform.position);
					}
					string ballsPos = GetAllBallsPositions();
					ServerController.serverController.SendRPCToServer("SetBodyesPositions", ServerController.serverController.otherNetworkPlayer, ballsPos);
				}
				if(gameManager.needToForceChangeQueue || gameManager.needToChangeQueue)
				{
					while(!networkAllIsSleeping)yield return null;
					if(gameManager.isFirstShot && gameManager.firstShotHitCount < 4 //falseで公表されてしまう不具合の補海作成
						|| gameManager.setMoveInTable || gameManager.noCushion)
					{
						
						if(isMyQueue && !MenuControllerGenerator.controller.hotseat)
						{
							ServerController.serverController.SendRPCToServer("SetMoveInTable", ServerController.serverController.otherNetworkPlayer);
						}else
						{
							cueFSMController.setMoveInTable();

						}
						string messageToMyself = string.Empty;
						string messageToOtherPlayer = string.Empty;
						if(gameManager.gameInfoErrorText == string.Empty)
						{
							if(gameManager.isFirstShot && gameManager.firstShotHitCount < 4)
							{
								messageToMyself = "You made an illegal break\n" + ServerController.serverController.otherName + " has ball in hand";
								messageToOtherPlayer = (MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat ? ServerController.serverController.otherName : ServerController.serverController.myName) + " made an illegal break\nYou have ball in hand";
							}else if(!gameManager.isFirstShot && gameManager.setMoveInTable)
							{
								if(gameManager.noCushion)
								{
									messageToMyself = "ノークッションだったよ";
									messageToOtherPlayer = "ノークッションだったから\nYou have ball in hand";
								}else if(gameManager.tableIsOpened)
								{
									messageToMyself = "You need to hit either a solid or striped ball\n" + ServerController.serverController.otherName + " has ball in hand";
									messageToOtherPlayer = (MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat ? ServerController.serverController.otherName : ServerController.serverController.myName) + " need to hit either a solid or striped ball\nYou have ball in hand";								
								}else
								{
									messageToMyself = "The cue ball did not strike another ball\n" + ServerController.serverController.otherName + " has ball in hand";
									messageToOtherPlayer = "The cue ball did not strike another ball\nYou have ball in hand";
								}
							}
						}else
						{
							messageToMyself = "You " + gameManager.gameInfoErrorText + "\n" + ServerController.serverController.otherName + " has ball in hand";
							messageToOtherPlayer = (MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat ? ServerController.serverController.otherName : ServerController.serverController.myName) + "  " + gameManager.gameInfoErrorText + "\nYou have ball in hand";
						}
						if(isMyQueue)
						{
							gameManager.ShowGameInfoError(messageToMyself, 5f, isMyQueue);				
						}else
						{
							gameManager.ShowGameInfoError(messageToOtherPlayer, 5f, isMyQueue);							
						}
						if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
						{
							ServerController.serverController.SendRPCToServer("SetErrorText", ServerController.serverController.otherNetworkPlayer, messageToOtherPlayer);
						}
					}
					if(!gameManager.blackBallInHolle && !gameManager.otherBlackBallInHolle)
					{
						if(MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat )
						{
							if(!isMyQueue)
							{
								ServerController.serverController.ChangeQueue(true);
							}else
							{
								ServerController.serverController.ChangeQueue(false);
							}
						}else
						{
							ServerController.serverController.ChangeQueue(false);
						}
					}
				}
			}
			//タイミング早すぎ
			if(gameManager.needToForceChangeQueue || gameManager.needToChangeQueue)
			{
			}else if(ServerController.serverController.isServerClientArchitecture && ServerController.serverController.isMyQueue 
			        && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat && ServerController.serverController.myNetworkPlayer != 0)
			{
				StopCoroutine("WaitAndSendOnClientStartPlay");
				StartCoroutine("WaitAndSendOnClientStartPlay", ServerController.serverController.isMyQueue);
			}
			if (gameManager.blackBallInHolle || gameManager.otherBlackBallInHolle) // 白玉(白・黒)ポケット時の処理
			{
				if(isMyQueue || MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat )
				{
					if (gameManager.mainBallIsOut) // 白玉だけポケット時の処理
					{
						if (isMyQueue)
						{
							gameManager.ShowGameInfoError("you potted the cue ball with black ball", 5f, isMyQueue);
						} else
						{
							gameManager.ShowGameInfoError(ServerController.serverController.otherName + " potted the cue ball with black ball", 5f, isMyQueue);
						}
						if(!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat )
						{
							ServerController.serverController.SendRPCToServer("SetErrorText",
																			  ServerController.serverController.otherNetworkPlayer,
																			  ServerController.serverController.myName + " potted the cue ball with black ball");
						}
					} else if (isMyQueue)
					{
						if (gameManager.firstHitBall && !gameManager.firstHitBall.isBlack && gameManager.afterRemainedBlackBall && gameManager.ballType != gameManager.firstHitBall.ballType)
						{
							gameManager.HideGameInfoError();
							gameManager.ShowGameInfoError("need to hit a " + (gameManager.ballType == 1 ? "solid" : "striped") + " or black ball", 5f, isMyQueue);
							
							if (!MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)
							{
								ServerController.serverController.SendRPCToServer("SetErrorText",
																				  ServerController.serverController.otherNetworkPlayer,
																				  ServerController.serverController.myName + " need to hit a " + (gameManager.ballType == 1 ? "solid" : "striped") + " or black ball");
							}
						}
					}else if (gameManager.firstHitBall && !gameManager.firstHitBall.isBlack && gameManager.afterOtherRemainedBlackBall && gameManager.ballType == gameManager.firstHitBall.ballType)
					{
						gameManager.HideGameInfoError();
						gameManager.ShowGameInfoError(ServerController.serverController.otherName + " need to hit a " + (gameManager.ballType == -1 ? "solid" : "striped") + " or black ball", 5f, isMyQueue);
					}
				}
				if (!ServerController.serverController || MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat || ServerController.serverController.isMyQueue)
				{
					gameManager.ActivateMenuButtons(true);
					if (ServerController.serverController && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)
					{
						ServerController.serverController.SendRPCToServer("ActivateMenuButtons", ServerController.serverController.otherNetworkPlayer);
					}
				}
			} // 白玉(白・黒)ポケット時の処理 end
			if(gameManager.remainedBlackBall)
			{
				gameManager.afterRemainedBlackBall = true;
			}
			if(gameManager.otherRemainedBlackBall)
			{
				gameManager.afterOtherRemainedBlackBall = true;
			}
			if(isMyQueue)
			{
				PlaylogManager.SetShootLog(IsBreakShot(), OneShotShootCount());
			}
			oneShotIn89Count = 0;
			gameManager.isFirstShot = false;
			gameManager.setMoveInTable = true;
			gameManager.needToChangeQueue = true;
			gameManager.needToForceChangeQueue = false;
			gameManager.firstHitBall = null;
			gameManager.gameInfoErrorText = string.Empty;
			gameManager.ballsInMove = false;
			gameManager.mainBallIsOut = false;
			gameManager.otherMainBallIsOut = false;
			gameManager.noCushion =  true;
			RessetShotOptions();
			if(MenuControllerGenerator.controller.playWithAI && !isMyQueue)
			{
				ServerController.serverController.serverMessenger.ShotWithAI();
			}
		}
		CheckStageResult();
	}

	public void Set9BallFoul()
	{
		if(gameMode == GameMode.Ball9)
		{
			gameManager.needToChangeQueue = true;
			gameManager.needToForceChangeQueue = true;
			gameManager.setMoveInTable = true;
		}


	}
	
	private IEnumerator WaitAndSendOnClientStartPlay(bool myTurn)
	{
		while(!MenuControllerGenerator.controller.canControlCue || CueStop || !allIsSleeping || !cueFSMController.inMove || !gameManager.calculateShotTime || !networkAllIsSleeping)
		{
			yield return null;
		}
		StartCoroutine(ServerController.serverController.serverMessenger.WaitAndSendOnClientStartPlay(myTurn));
	}

	
	public void OnPlayBallSound(float volume)
	{
		ballController.GetComponent< AudioSource >().volume = volume;
		ballController.GetComponent< AudioSource >().Play();
	}
	
	public void OnPlayCueSound(float volume)
	{
		GetComponent< AudioSource >().volume = volume;
		GetComponent< AudioSource >().Play();
	}

	private void UpdateShotCue()
	{	
		shotTime += Time.deltaTime;
		if(shotingInProgress && Vector3.Distance(cueRotation.localPosition, checkCuePosition + cueRotationStrLocalPosition) < 0.1f * ballRadius)
		{
			cueRotation.localPosition = checkCuePosition + cueRotationStrLocalPosition;
			shotingInProgress = false;
			cueDisplacement = 0f;
			SetCueMask(false);
			SoundManager.PlaySe("shot", false);
			foreach(BallController item in ballControllers)
			{
				item.inMove = !allIsSleeping;
			}
			StartCoroutine(WaitAndSetThenInshoting());
			if(!ServerController.serverController || ServerController.serverController.isMyQueue || MenuControllerGenerator.controller.playWithAI || MenuControllerGenerator.controller.hotseat )
			{
				if(ServerController.serverController && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat)
				{
					string ballsPos = GetAllBallsPositions();
					ServerController.serverController.SendRPCToServer("ShotBall", 
					                                                  ServerController.serverController.otherNetworkPlayer, 
					                                                  ballShotVelocity, 
					                                                  hitBallVelocity, 
					                                                  secondVelocity, 
					                                                  ballShotAngularVelocity,
					                                                  ballsPos);
					if(ServerController.serverController.isServerClientArchitecture && !MenuControllerGenerator.controller.playWithAI && !MenuControllerGenerator.controller.hotseat && ServerController.serverController.myNetworkPlayer != 0)
					{
						ServerController.serverController.SendRPCToServer("OnClientShot", ServerController.serverController.myNetworkPlayer);
					}
				}
				ballController.ShotBall();
			}
		}else
		{
			cueRotation.localPosition = Vector3.Lerp(cueRotation.localPosition, checkCuePosition + cueRotationStrLocalPosition, 100f * (0.9f*cueForceValue + 0.1f) * Time.deltaTime);
		}
	}

	public string GetAllBallsPositions()
	{
		string ballsPos = string.Empty;
		foreach(BallController item in ballControllers)
		{
			ballsPos += item.id + "(" + item.transform.position.x.ToString(CultureInfo.InvariantCulture) + "," + item.transform.position.y.ToString(CultureInfo.InvariantCulture) + "," + item.transform.position.z.ToString(CultureInfo.InvariantCulture) + ")";
		}
		return ballsPos;
	}

	private IEnumerator WaitAndSetThenInshoting()
	{
		yield return new WaitForSeconds(3f);
		thenInshoting = true;
	}
	
	private void SetCamera(Button btn)
	{
		is3D = btn.state;
		currentCamera = is3D? camera3D : camera2D;
		camera3D.enabled = false;
		camera2D.enabled = false;
		currentCamera.enabled = true;
		PlayerPrefs.SetInt("Current Camera", btn.state ? 1 : 0);
	}

	public void RessetShotOptions()
	{
		cueBallPivot.Reset();
		cueVerticalControll.slider.Value = cueVerticalControll.slider.minValue;
		cueVerticalControll.cueForceValue = cueVerticalControll.slider.minValue;		
		verticalControl.localRotation = Quaternion.Euler(cueVerticalControll.slider.minValue, 0f, 0f);
		if(ballController.ballIsSelected)
		{
			OnUnselectBall();
		}
	}

	private bool setOK;
	private bool shotMode;
	private bool powerMode;
	private Vector3 centreDefPos;
	private Vector3 camera3DDefPos;
	private Vector3 rotatorDefRot;
	private Vector3 cueSliderDownDefRot;
	private Vector3 camera3DDefPos2D = new Vector3(0f, 50f, 0f);
	public void InitCamera3D()
	{
		centreDefPos = centre.transform.localPosition;
		camera3DDefPos = camera3D.transform.localPosition;
		rotatorDefRot = rotator.transform.localEulerAngles;
		SetCamera();
		powerMode = false;
		SetCameraTransform();
		SetGaugePosition();
	}

	public bool CheckNonPowerShot()
	{
		return !powerMode && !shotMode;
	}
	
	public void ReturnCamera3D()
	{
		SetCamera3DTransform();
		shotMode = false;
		powerMode = false;
		powerMeterParent.gameObject.SetActive(false);
		SetModeShotButtonImage(true);
	}

	private void SetModeShotButtonImage(bool shotImage)
	{
		if(SaveData.GaugePositionLeft)
		{
			modeShotButton.sprite = shotImage? modeShotImage : modeCameraImage;
		}else
		{
			modeShotButton.sprite = shotImage? modeShotImageL : modeCameraImageL;
		}
		if(shotImage)
		{
			cameraCircularSlider.ReStart();
		}
	}

	private void SetCameraTransform()
	{
		bool mode2D = SaveData.Mode2D;
		if(mode2D)
		{
			SetCamera2DTransform();
		}else
		{
			ReturnCamera3D();
		}

		SetCullingMask(mode2D);
		mode2DImageButton.sprite = mode2D? mode3DImage : mode2DImage;
		only3DObject.transform.localPosition = Vector3.down * (mode2D? 20f : 0f);
		cameraCircularSlider.ReStart();
		powerMeterParent.gameObject.SetActive(mode2D);
		ResetPowerMeter();
	}
	
	private void SetCamera3DTransform()
	{
		centre.transform.localPosition = centreDefPos;
		camera3D.transform.localPosition = camera3DDefPos;
		rotator.transform.localEulerAngles = rotatorDefRot;
		cameraRotationParent.transform.localPosition = Vector3.zero;
	}

	private void SetCamera2DTransform()
	{
		centre.transform.localPosition = centreDefPos;
		camera3D.transform.localPosition = camera3DDefPos2D;
		rotator.transform.localEulerAngles =  Vector3.zero;
		shotMode = false;
	}

	public void Toggle2D()
	{
		SaveData.Mode2D = !SaveData.Mode2D;
		SetCameraTransform();
	}

	private void SetCamera3D(Button btn)
	{
		if(!allIsSleeping || !setOK){return;}
		setOK = false;
		if(shotMode)
		{
			ReturnCamera3D();
		}else
		{
			shotMode = true;
			SetCameraPosition();
			powerMeterParent.gameObject.SetActive(true);
			ResetPowerMeter();
			SetTargetBallImage();
			SetModeShotButtonImage(false);
			cameraRotationParent.transform.localPosition = Vector3.down * 20f;
		}
		BallController bc = null;
		for(int i = 0, max = ballControllers.Count; i < max; i++)
		{
			bc = ballControllers[i];
			if(bc == null){continue;}
			bc.EffectUpdate();
		}
		UpdateNgBoardList();
	}

	public void SetGaugePosition()
	{
		bool left = SaveData.GaugePositionLeft;
		Vector3 scale = Vector3.one;
		scale.x = left? 1 : -1;
		powerMeterParent.transform.localScale = scale;
		powerMeterAnimator.runtimeAnimatorController = left? powerMeterAnimation : powerMeterAnimationReverse;
		SetReverse(modeShotButton.gameObject, left);
		SetReverse(cameraCircularSlider.gameObject, !left);
		SetReverse(cameraRotationImage.gameObject, !left);
		bool shotImage = modeShotButton.sprite == modeShotImage || modeShotButton.sprite == modeShotImageL;
		SetModeShotButtonImage(shotImage);
	}

	private void SetReverse(GameObject go, bool left)
	{
		Vector3 pos = go.transform.localPosition;
		pos.x = Mathf.Abs(go.transform.localPosition.x);
		pos.x *= (left? 1f : -1f);
		go.transform.localPosition = pos;
	}

	private const float QueImageMoveY = 190f;
	[SerializeField]
	private Image powerMeter;
	[SerializeField]
	private Image queImage;
	[SerializeField]
	private Image mode2DImageButton;
	[SerializeField]
	private Sprite mode2DImage;
	[SerializeField]
	private Sprite mode3DImage;
	[SerializeField]
	private SpriteRenderer modeShotButton;
	[SerializeField]
	private Sprite modeShotImage;
	[SerializeField]
	private Sprite modeCameraImage;
	[SerializeField]
	private Sprite modeShotImageL;
	[SerializeField]
	private Sprite modeCameraImageL;
	[SerializeField]
	private GameObject cameraRotationParent;
	[SerializeField]
	private GameObject only3DObject;
	[SerializeField]
	private CircularSlider cameraCircularSlider;
	[SerializeField]
	private GameObject cameraRotationImage;
	[SerializeField]
	private GameObject centre;
	[SerializeField]
	private GameObject rotator;
	[SerializeField]
	private GameObject powerMeterParent;
	[SerializeField]
	private Animator powerMeterAnimator;
	[SerializeField]
	private RuntimeAnimatorController powerMeterAnimation;
	[SerializeField]
	private RuntimeAnimatorController powerMeterAnimationReverse;
	[SerializeField]
	private Image targetBallImage;

	private void ResetPowerMeter()
	{
		powerMeter.fillAmount = 0f;
		queImage.transform.localPosition = Vector3.zero;
	}
	private bool isHoleVisible;
	private void SetCameraPosition()
	{
		lerpTimer = 0f;
		lerpTimer2 = 0f;
		lerpStartCentrePos = centre.transform.position;
		lerpStartCamera3DPos = camera3D.transform.localPosition;
		lerpStartRotatorY = rotator.transform.localEulerAngles.y;
		lerpStartRotatorZ = rotator.transform.localEulerAngles.z;
	}

	[SerializeField]
	private List<VisibleCheckParent> visibleCheckParentList = new List<VisibleCheckParent>();
	private bool IsHoleVisible()
	{
		VisibleCheckParent vcp = null;
		for(int i = 0, max = visibleCheckParentList.Count; i < max; i++)
		{
			vcp = visibleCheckParentList[i];
			if(vcp == null){continue;}
			if(vcp.IsVisible())
			{
				return true;
			}
		}
		return false;
	}

	private Vector3 lerpStartCentrePos = Vector3.zero;
	private Vector3 lerpStartCamera3DPos = Vector3.zero;
	private Vector3 lerpEndCamera3DPos = Vector3.zero;
	private readonly Vector3 ShotModePos = Vector3.up * 25f;
	private readonly Vector3 ShotModeLongPos = Vector3.up * 40f;

	private void UpdateHoleVisible()
	{
		isHoleVisible = IsHoleVisible();
		if(shotMode)
		{
			if(lerpTimer < LerpTime)
			{
				lerpTimer += Time.deltaTime;
				if(lerpTimer > LerpTime){lerpTimer = LerpTime;}
				float rate = lerpTimer / LerpTime;
				centre.transform.position = Vector3.Lerp(lerpStartCentrePos, ballController.transform.position, rate);
				if(isHoleVisible)
				{
					camera3D.transform.localPosition = Vector3.Lerp(lerpStartCamera3DPos, ShotModePos, rate);
				}else
				{
					camera3D.transform.localPosition = lerpEndCamera3DPos;
				}
				float y = Mathf.LerpAngle(lerpStartRotatorY, cuePivot.transform.localEulerAngles.y, rate);
				float z = Mathf.LerpAngle(lerpStartRotatorZ, 50f, rate);
				rotator.transform.localEulerAngles = new Vector3(0f, y, z);
				lerpEndCamera3DPos = camera3D.transform.localPosition;
			}else if(lerpTimer2 < LerpTime2 && !isHoleVisible)
			{
				lerpTimer2 += Time.deltaTime;
				if(lerpTimer2 > LerpTime2){lerpTimer2 = LerpTime2;}
				float rate = lerpTimer2 / LerpTime2;
				camera3D.transform.localPosition = Vector3.Lerp(lerpEndCamera3DPos, ShotModeLongPos, rate);

			}

		}
	}
	private float lerpStartRotatorY = 0f;
	private float lerpStartRotatorZ = 0f;
	private float lerpTimer = 0f;
	private const float LerpTime = 0.4f;
	private float lerpTimer2 = 0f;
	private const float LerpTime2 = 0.8f;

	private void StopCue(Button btn)
	{
		setOK = true;
	}

	
	public void StopCueDown()
	{
		MenuControllerGenerator.controller.canControlCue = false;
	}

	private void SetCamera()
	{
		is3D = true;
		currentCamera = is3D? camera3D : camera2D;
		camera3D.enabled = false;
		camera2D.enabled = false;
		currentCamera.enabled = true;
		PlayerPrefs.SetInt("Current Camera", is3D ? 1 : 0);
	}

	private const float Speed = 0.1f;
	private const float CueMinDisplacement = 0.011f;
	public void CheckBallTap()
	{
		if(TutorialFirstShot()){return;}
		if(menu.GetButtonDown() && CheckNonPowerShot())
		{
			Ray ray = currentCamera.ScreenPointToRay(menu.GetScreenPoint());
			RaycastHit hit;
			if(Physics.SphereCast(ray, ballRadius, out hit, 1000f, ballMask))
			{
				if(hit.collider == null){return;}
				BallController bc = hit.collider.GetComponent< BallController >();
				if(bc == null){return;}
				SetTarget(bc);
				MenuControllerGenerator.controller.canControlCue = false;
			}
		}
	}

	public int nowBallId = 1;
	private int currentTargetId;

	[SerializeField]
	private List<Sprite> ballSpriteList = new List<Sprite>();

	private void SetTarget(BallController hit)
	{
		cuePivot.LookAt(hit.transform.position + ballRadius * Vector3.up);
		currentTargetId = hit.id;
		SetTargetBallImage();
	}

	private void SetTargetBallImage()
	{
	}

	public void ChangeTarget()
	{
		int next = currentTargetId + 1;
		BallController bc = null;
		int num = 0;
		for(int i = 0, max = ballControllers.Count; i < max; i++)
		{
			num = (next + i) % max;
			if(num == 0){continue;}
			bc = ballControllers[num];
			if(bc == null || bc.ballIsOut){continue;}
			SetTarget(bc);
			SetCameraPosition();
			break;
		}
	}

	public void CueMoveSlider(Vector2 move)
	{
		if(TutorialFirstShot()){return;}
		float addY = cueMoveScrollContentDefaultY - cueMoveScrollContent.transform.localPosition.y;
		cuePivot.Rotate(Vector3.up, addY * 0.1f);
		cueMoveScrollContentDefaultY = cueMoveScrollContent.transform.localPosition.y;
	}
	
	[SerializeField]
	private GameObject cueMoveScrollContent;
	private float cueMoveScrollContentDefaultY = 0f;
	private const float CueMoveSpeed = 0.1f;
	[SerializeField]
	private Text debugTouchModeText;
	private void InitDebug()
	{
		debugTouchModeText.text = SaveData.TouchMode? "A" : "B";
	}

	public void TouchPowerMeter()
	{
		screenStartPosition = menu.GetScreenPoint();
		powerMode = true;
	}

	//フィルター
	private bool CueStop
	{
		get{return canvasCount > 0;}
		set
		{
			canvasCount += value? 1 : -1;
			filterCollider.SetActive(CueStop);
		}
	}

	[SerializeField]
	private GameObject filterCollider;
	[SerializeField]
	private GameObject pauseCanvas;
	int canvasCount = 0;

	public void OpenPause()
	{
		pauseCanvas.SetActive(true);
		stageResult.SetHeaderParent(true);
		CueStop = true;
	}
	
	public void ClosePause()
	{
		pauseCanvas.SetActive(false);
		stageResult.SetHeaderParent(false);
		CueStop = false;
	}

	private void InitNgBoardList()
	{
		for(int i = 0, max = ngBoardList.Count; i < max; i++)
		{
			if(ngBoardList[i] != null)
			{
				ngBoardList[i].gameObject.SetActive(false);
			}
		}
	}

	private void SetNgBoardList(List<int> ngList)
	{
		int id = 0;
		for(int i = 0, max = ngList.Count; i < max; i++)
		{
			id = ngList[i] - 1;
			if(id >= ngBoardList.Count){continue;}
			ngBoardList[id].gameObject.SetActive(true);
		}
	}

	private void UpdateNgBoardList()
	{
		for(int i = 0, max = ngBoardList.Count; i < max; i++)
		{
			if(ngBoardList[i] != null && ngBoardList[i].gameObject.activeSelf)
			{
				ngBoardList[i].RotationUpdate();
			}
		}
	}

	public void DebugCreateScoreEffect()
	{
		ScoreEffectType type = (ScoreEffectType)UnityEngine.Random.Range(0, 8);
		if(type == ScoreEffectType.ClearBonus){type = ScoreEffectType.Nice;}
		CreateScoreEffect(type, UnityEngine.Random.Range(ContinueValue, 1001));
	}

	private void CreateScoreEffect(ScoreEffectType type, int score)
	{
		if(SaveData.Tutorial){return;}
		int id = (int)type;
		ScoreEffect se = null;

		var origin = baseScoreEffectList[id];
		origin.gameObject.SetActive(true);

		se = Instantiate(origin);
		se.transform.parent = origin.transform.parent;
		se.transform.localPosition = origin.transform.localPosition;
		se.transform.localScale = origin.transform.localScale;
		se.transform.localEulerAngles = origin.transform.localEulerAngles;
		se.name = type.ToString();
		se.Init(score);

		origin.gameObject.SetActive(false);
		ScoreEffect item = null;
		for(int i = dispScoreEffectList.Count - 1; i >= 0; i--)
		{
			item = dispScoreEffectList[i];
			if(item == null)
			{
				dispScoreEffectList.RemoveAt(i);
				continue;
			}
			item.AddPosTargetY();
		}
		dispScoreEffectList.Add(se);
	}
	[SerializeField]
	private List<NgBoard> ngBoardList = new List<NgBoard>();
	[SerializeField]
	private List<ScoreEffect> baseScoreEffectList = new List<ScoreEffect>();
	[SerializeField]
	private List<ScoreEffect> dispScoreEffectList = new List<ScoreEffect>();


	private bool TutorialFirstShot()
	{
		//チュートリアル中かつ、最初の1ショット目
		if(!SaveData.Tutorial){return false;}
		if(ballControllers != null && ballControllers.Count >= 2)
		{
			return ballControllers[1].id == 0 && !ballControllers[1].ballIsOut;
		}
		return false;
	}
	
	public void ChangeTargetTutorial()
	{
		if(!SaveData.Tutorial){return;}
		bool check = TutorialFirstShot();
		ballCircularSlider.enabled = !check;
		if(!check){return;}
		BallController bc = null;
		int num = 1;
		for(int i = 0, max = ballControllers.Count; i < max; i++)
		{
			if(i != num){continue;}
			bc = ballControllers[i];
			if(bc == null || bc.id != 0 || bc.ballIsOut){continue;}
			SetTarget(bc);
			break;
		}
	}

	[SerializeField]
	private GameObject nameInputCanvas;
	[SerializeField]
	private InputField inputField;

	public void SetName()
	{
		if(inputField == null){return;}
		string name = inputField.text;
		//入力が無い場合
		if(string.IsNullOrEmpty(name))
		{
			ButtonSound.PlayStatic(true);
			return;
		}
		SaveData.Name = name;
		ButtonSound.DecisionStatic();
		TutorialEnd();
	}

	private void TutorialEnd()
	{
		SaveData.Tutorial = false;
		MainManager.Instance.Save(true);
		GoHome();
	}

	public void GoHome()
	{
		GameManager.GoHomePoolMaster();
	}
	
	public void PlayAgain()
	{
		if (gameMode == GameMode.Stage)
		{
			StageRetry();
		}
		else
		{
			Retry();
		}
	}
	private void Retry()
	{
		GameManager.PlayAgainPoolMaster();
	}

	public void ChangeTouchMode()
	{
		SaveData.TouchMode = !SaveData.TouchMode;
		InitDebug();
	}

	[SerializeField]
	private MeshCollider ballCircularSlider;
}
