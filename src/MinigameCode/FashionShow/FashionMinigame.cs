/*
 * Runs one timed round of dressing a model to match a style. Start creates a child Timer whose
 * expiry calls EndGame, loads the clothing, builds the rack, and sets the number of submissions
 * and the goal score from difficulty. PlayNowButtonPressed starts the round and the timer. Each
 * onOutfitSubmitted call scores the outfit, hands the clothes back to the rack and picks a new
 * style, and it ends the game when the submission count reaches the total. EndGame stops the
 * timer, clears the model and rack, hides the round UI and reports WinCondition.
 */
using UnityEngine;

/**
 * Class containing all minigame specific functionality for the fashion show logic now.
 * */
public class FashionMinigame : MinigamePanel
{
    public UIButton playNowButton;
    protected UIProgressBar progressBar;

    private Timer timer;
    private bool nowPlaying = false;

    [SerializeField]
    private UIButton _newRackBtn;	
	
	[SerializeField]
    private SpriteText _submitCountTxt;

    [SerializeField]
	private SpriteText _scoreTxt;

	[SerializeField]
	private FloatingTextController flooatingText;


    private ClothingManager _clothing;
	private ClothesRack _clothesRack;
    public  ModelStand _model;

    private int _submitCount;
    private int _totalCount;
    private int _totalScore;
    private int _goalScore;

    public int difficulty = 1;

    public void StartRound()
	{
		placeModels();
		
		// The rack is filled with six items at every difficulty; only the submission total and
		// goal change with difficulty.
		_clothesRack.fillRack(6);        
        _newRackBtn.gameObject.SetActive(true);

        _submitCount = 0;

		_totalScore = 0;

		updateSubmitCount();

		_scoreTxt.Text = "" + 0 + "/" + _goalScore;

        _submitCountTxt.gameObject.SetActive(true);
		_scoreTxt.gameObject.SetActive(true);
    }

    public void PlayNowButtonPressed() 
    {
        OnPlayClick();
        StartRound();
        nowPlaying = true;
        progressBar.gameObject.SetActive(true);

        // The bar starts full, and Update then lowers it as the timer runs.
        progressBar.Value = 1.0f;
        timer.reset();
        timer.start();

        // EndGame re-enables this button, so it cannot be pressed again while a round is running.
        playNowButton.controlIsEnabled = false;
    }

    public void NoThanksButtonPressed() 
    {
        OnSkipClick();
        removeModels();
        this._clothesRack.clear();
        FinishGame(false);
        UIPanelManager.instance.Dismiss();
    }

    protected void FinishGame(bool wongame)
    {
    }

    public override void EndGame(Timer timer)
    {
        base.EndGame(timer);
        nowPlaying = false;
        progressBar.Value = 0;
        playNowButton.controlIsEnabled = true;
        // The field is used rather than the parameter because onOutfitSubmitted calls EndGame with
        // null.
        this.timer.stop();
        removeModels();
		_clothesRack.clear();

		_newRackBtn.gameObject.SetActive(false);
		_submitCountTxt.gameObject.SetActive(false);
		_scoreTxt.gameObject.SetActive(false);
        FinishGame(WinCondition);
    }

    // Use this for initialization
    public override void Start() 
    {
        base.Start();
        globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();

        progressBar = this.transform.Find("Timer").GetComponent<UIProgressBar>();
        progressBar.gameObject.SetActive(false);

        // The timer is created as a child of this panel.
        GameObject timerGameObject = new GameObject("ComputingMinigameTimer");
        timerGameObject.transform.parent = this.transform;

        timer = (Timer)timerGameObject.AddComponent(typeof(Timer));
        timer.call = this.EndGame;
        // Difficulty 1 gives 90, 2 gives 120 and 3 gives 150; this is fixed when Start runs.
        timer.delay = 90 + 30 * (difficulty - 1);

        _newRackBtn.gameObject.SetActive(false);
        _newRackBtn.SetValueChangedDelegate(handleNewRack);

        _submitCountTxt.gameObject.SetActive(false);
        _scoreTxt.gameObject.SetActive(false);

        _clothing = new ClothingManager();
        _clothing.loadClothing("xml/minigames/clothing");
        // This runs right after loadClothing, so the rack is built as soon as the load call
        // returns.
        onClothingLoadComplete();


        // If difficulty matches none of these branches, _totalCount and _goalScore stay 0.
        if (difficulty == eMinigameDifficulty.EASY)
        {
            _totalCount = 6;
            _goalScore = 6000;
        }
        else if (difficulty == eMinigameDifficulty.MEDIUM)
        {
            _totalCount = 8;
            _goalScore = 10000;
        }
        else if (difficulty == eMinigameDifficulty.HARD)
        {
            _totalCount = 10;
            _goalScore = 14000;
        }

    }

    void Update() 
    {
        if (nowPlaying) {
            // For example, with 25% of the time elapsed the bar shows 0.75.
            progressBar.Value = 1.0f - timer.getTimeAsPercent();
        }
    }

    private void onClothingLoadComplete()
    {
        _clothesRack = new ClothesRack(_clothing, new Rect(-70, 78, 216, 100), this);
    }

    private void updateSubmitCount()
    {
        _submitCountTxt.Text = _submitCount + " / " + _totalCount;
    }

    private void placeModels()
    {
        // The ModelStand comes from this same GameObject and is initialised again at the start of
        // every round.
        _model = gameObject.GetComponent<ModelStand>();
        _model.init (this);
        // The style is chosen by scaling Random.value by the array length and flooring the result.
        _model.style = Styles.ALL[(int)Mathf.Floor(Random.value * Styles.ALL.Length)];
    }

    public void onOutfitSubmitted ()
    {
    	int points;
        foreach(ModelItem item in _model.clothes){
        	// Each item scores 1000 if any of its styles equals the model's style, and 0
        	// otherwise; three items with two matches give +2000.
        	points = 0;

        	foreach(string style in item.styles){
        		if(style == _model.style){
        			points = 1000;
        			break;
        		}
        	}

        	// One floating label is shown per item, at that item's height.
        	flooatingText.position.y = item.transform.position.y;
			flooatingText.displayFloatingText("+" + points);

        	_totalScore += points;

			_scoreTxt.Text = "" + _totalScore + "/" + _goalScore;        
        }

        _submitCount++;
    	updateSubmitCount();

        // Scoring runs first because the model's clothes are handed to the rack and removed here.
        _clothesRack.replaceClothes(_model.clothes);
        _model.removeClothes();
		_model.style = Styles.ALL[(int) Mathf.Floor(Random.value * Styles.ALL.Length)];
		
		// Reaching the submission total ends the game before the timer does.
		if (_submitCount == _totalCount)
			EndGame(null);
    }

    /// <summary>
    /// This is registered as the new-rack button's delegate in Start.
    /// </summary>
    private void handleNewRack(IUIObject obj)
    {
    	soundFXManager.PlaySound(SoundType.FASHION_NEWRACK);
        _clothesRack.rerollRack();
    }

    private void removeModels ()
    {
        // Because _model is then cleared, a second call (from NoThanks and from EndGame) does
        // nothing.
        if(_model != null){
            _model.dispose();
        }
        _model = null;
    }
    
	protected override bool WinCondition
    {
        // The game is won when the total score reaches or passes the goal.
        get { return this._totalScore >= _goalScore; }
    }


}
