/*
 * Keeps the ball and life state of a running game. Awake finds the Player object, records the
 * lower bound below which monsters are removed, and spawns the first ball on the player. Start
 * adds a bonus life and consumes queued boost items from PlayerPrefs. Fail takes a life only when
 * the last tracked ball is lost, while Dead takes one at once unless the player is invincible.
 * Both notify setLifeDelegate and, at zero lives, end the game through FinishGame, which fires
 * finishGameDelegate once until AddLife reopens play. The buff methods rewrite damage on every
 * live ball, and each respawn starts a two-second invincibility window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Life : MonoBehaviour
{
	public delegate void FinishGameDelegate(int life);
	public delegate void SetLifeDelegate(int life);

	public Ball ballPrefab;
	public int life = 1;
	/// <summary>
	/// Live balls as counted by Fail. NewBall resets it to 1, and each starfish clone adds one.
	/// </summary>
	private int ballCount = 1;
	/// <summary>
	/// Guards FinishGame so it runs once; only AddLife clears it.
	/// </summary>
	private bool gameOver = false;

	private GameObject player;
	public FinishGameDelegate finishGameDelegate;
	
	public SetLifeDelegate setLifeDelegate;
	public static Life instance;
	/// <summary>
	/// World y of the bottom of the player's collider; Monster destroys itself below this.
	/// </summary>
	private float downLimit;

	private bool invincible = false;
	private float invincibleTime;

	public BubbleFishDefinition.eBuffType buffType = BubbleFishDefinition.eBuffType.None;

	private ArrayList ballArray = new ArrayList();
	private int ballDamage = 1;
	private int coralDamage = 1;
    /// <summary>
    /// True during a SlowBall window, so balls spawned meanwhile also start slowed.
    /// </summary>
    private bool slowSpeedTime;

    /// <summary>
    /// Stays true until the first Fail; Dead does not clear it.
    /// </summary>
    private bool neverDead = true;

    float _controllerMoveX = 0.0f;
    public float controllerMoveX
    {
        get
        {
            return _controllerMoveX;
        }
        set
        {
            _controllerMoveX = value;
        }
    }
    
    void Start ()
    {
        // Awake runs before Start, so player and instance are already set here.
        BubbleController.instance.finishGameDelegate += FinishGame;
        GameManager.gameState = BubbleFishDefinition.eGameState.None;

        bool useItem = false;
        // One extra life when the current id has the FishIncremental flag stored.
        if (!string.IsNullOrEmpty(FBController.fbID) && PlayerPrefs.GetInt(FBController.fbID + "FishIncremental", 0) == 1)
        {
            life += 1;
        }

        // Every queued item follows the same pattern: its Use flag is cleared so it applies to one
        // game only, and its stored quantity is decremented.
        if (PlayerPrefs.GetInt("PlayOffUse", 0) == 1)
        {
            useItem = true;
            PlayerPrefs.SetInt("PlayOffUse", 0);
            PlayerPrefs.SetInt("PlayOffQuantity", PlayerPrefs.GetInt("PlayOffQuantity", 0) - 1);
            // PlayOffTime is written every game, as 1 or 0, so it never keeps a value from an
            // earlier game.
            PlayerPrefs.SetInt("PlayOffTime", 1);
        }
        else
        {
            PlayerPrefs.SetInt("PlayOffTime", 0);
        }

        if (PlayerPrefs.GetInt("MorayTimeUse", 0) == 1)
        {
            useItem = true;
            PlayerPrefs.SetInt("MorayTimeUse", 0);
            PlayerPrefs.SetInt("MorayTimeQuantity", PlayerPrefs.GetInt("MorayTimeQuantity", 0) - 1);
            player.BroadcastMessage("MorayTime", SendMessageOptions.DontRequireReceiver);
        }

        if (PlayerPrefs.GetInt("ComboSmashUse", 0) == 1)
        {
            useItem = true;
            PlayerPrefs.SetInt("ComboSmashUse", 0);
            PlayerPrefs.SetInt("ComboSmashQuantity", PlayerPrefs.GetInt("ComboSmashQuantity", 0) - 1);
            Combo.instance.comboFactor = 8;
        }

        // UseItemInGame records whether any of the three items was applied this game.
        if (useItem)
        {
            PlayerPrefs.SetInt("UseItemInGame", 1);
        }
        else
        {
            PlayerPrefs.SetInt("UseItemInGame", 0);
        }
    }
    
    void FinishGame()
    {
        if (gameOver)
            return;

        gameOver = true;
        // Only a running game is turned into a win; a Lose, BubbleFail or Quit state set just
        // before the call is kept.
        if (GameManager.gameState == BubbleFishDefinition.eGameState.Start) {
            GameManager.gameState = BubbleFishDefinition.eGameState.Win;
        }
        // Pausing time also stalls WaitForSeconds coroutines such as SetInvincible and SlowBall.
        Time.timeScale = 0;
        if (finishGameDelegate != null) {
            finishGameDelegate.Invoke(life);
        }
    }

    void Awake()
    {
        instance = this;
        player = GameObject.FindGameObjectWithTag("Player");
        // Half the collider height below the player's pivot: a pivot at y -4 with a 2-unit-tall
        // collider gives -5.
        downLimit = player.transform.position.y - player.GetComponentInChildren<Collider>().bounds.size.y * 0.5f;
        
		ballDamage = ballPrefab.damage;
		coralDamage = ballPrefab.coralDamage;

        Ball ball = Instantiate(ballPrefab) as Ball;
        ball.transform.parent = player.transform;
        ball.transform.localPosition = new Vector3(0, 1.2f, 0);
		ball.damage = ballDamage;
		ball.coralDamage = coralDamage;
        // The ball starts attached to the player, with its collider off.
        ball.collider.enabled = false;
        ballArray.Add(ball);

		if (slowSpeedTime)
			ball.SendMessage("SlowSpeed", SendMessageOptions.DontRequireReceiver);

        ballCount = 1;
    }

    IEnumerator NewBall()
    {
        // Waits one frame before spawning the replacement ball.
        yield return null;

        Ball ball = Instantiate(ballPrefab) as Ball;
        ball.transform.parent = player.transform;
        ball.transform.localPosition = new Vector3(0, 1.2f, 0);
        ball.collider.enabled = false;
        ballArray.Add(ball);

		if (slowSpeedTime)
			ball.SendMessage("SlowSpeed", SendMessageOptions.DontRequireReceiver);

		// A respawn always leaves exactly one counted ball.
		ballCount = 1;

        // Skips the message if an earlier window is still active; SetInvincible below restarts the
        // window either way.
        if (!invincible) {
            player.SendMessage("Invincible", true, SendMessageOptions.DontRequireReceiver);
        }

        player.SendMessage("Reset", SendMessageOptions.DontRequireReceiver);
        StartCoroutine(SetInvincible());
    }

    public void FailAnimationEnded()
    {
        if (gameOver)
            return;

        // The respawn waits for the failure animation; once the game is over, no new ball comes.
        StartCoroutine(NewBall());
    }

    public void Fail(Ball failBall)
    {
        ballCount--;
        neverDead = false;

        ballArray.Remove(failBall);

        // While starfish clones are alive, e.g. ballCount 4, the first three losses return here
        // and cost no life.
        if (ballCount > 0)
        {
            return;
        }

		buffType = BubbleFishDefinition.eBuffType.None;

        // Clamp keeps life at 0 rather than -1 if this runs again at zero.
        life = Mathf.Clamp(life - 1, 0, life);

        if (setLifeDelegate != null)
        {
            setLifeDelegate.Invoke(life);
        }

        if (life == 0)
        {
            GameManager.gameState = BubbleFishDefinition.eGameState.Lose;
            FinishGame();
        }

        // Sent even for the last life, so the player's fail animation still plays.
        player.BroadcastMessage("Fail", SendMessageOptions.DontRequireReceiver);
    }

    public void Dead()
    {
        // Hits during a respawn window are ignored entirely.
        if (invincible) {
            return;
        }

        // Unlike Fail, a hit costs a life at once and removes every ball, however many remain.
        foreach (Ball ball in ballArray)
        {
            Destroy(ball.gameObject);
        }
        ballArray.Clear();
		buffType = BubbleFishDefinition.eBuffType.None;
        life = Mathf.Clamp(life - 1, 0, life);

        if (setLifeDelegate != null) {
            setLifeDelegate.Invoke(life);
        }

		if (life == 0) {
            GameManager.gameState = BubbleFishDefinition.eGameState.Lose;
            FinishGame();
        }
        
        player.BroadcastMessage("Fail", SendMessageOptions.DontRequireReceiver);
    }

    public void ClearBall()
    {
        foreach (Ball ball in ballArray)
        {
            Destroy(ball.gameObject);
        }
        ballArray.Clear();
    }

    IEnumerator SetInvincible()
    {
        invincible = true;
        invincibleTime = Time.time;
        yield return new WaitForSeconds(2f);

        // Only the latest window may end invincibility. If a second respawn starts 1 s later, the
        // first coroutine wakes, sees only 1 s since the new timestamp, and leaves the flag on.
        if (Time.time - invincibleTime >= 2f) {
            invincible = false;
            player.SendMessage("Invincible", false, SendMessageOptions.DontRequireReceiver);
        }
    }

	public void SetSeaUrchin(int damage)
	{
		// Applies only when switching into this buff; another positive call while it is active is
		// ignored. Coral damage is set back to the prefab value, which drops any Conch bonus.
		if (damage > 0 && buffType != BubbleFishDefinition.eBuffType.SeaUrchin) {

			buffType = BubbleFishDefinition.eBuffType.SeaUrchin;
			ballDamage = ballPrefab.damage + damage;

			foreach (Ball ball in ballArray)
			{
				ball.damage = ballDamage;
				ball.coralDamage = ballPrefab.coralDamage;
                ball.BroadcastMessage("SeaUrchin", SendMessageOptions.DontRequireReceiver);
			}
		} else if (damage == 0 && buffType == BubbleFishDefinition.eBuffType.SeaUrchin) {

			buffType = BubbleFishDefinition.eBuffType.None;
			ballDamage = ballPrefab.damage;

			foreach (Ball ball in ballArray)
			{
				ball.damage = ballDamage;
				ball.coralDamage = ballPrefab.coralDamage;
                ball.BroadcastMessage("Recover", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void SetConch(int damage)
	{
		// Mirrors SetSeaUrchin for coral damage; entering this buff resets ball damage to the
		// prefab value.
		if (damage > 0 && buffType != BubbleFishDefinition.eBuffType.Conch) {

			buffType = BubbleFishDefinition.eBuffType.Conch;
			coralDamage = ballPrefab.coralDamage + damage;

			foreach (Ball ball in ballArray)
			{
				ball.damage = ballPrefab.damage;
				ball.coralDamage = coralDamage;
                ball.BroadcastMessage("Conch", SendMessageOptions.DontRequireReceiver);
			}
		} else if (damage == 0 && buffType == BubbleFishDefinition.eBuffType.Conch) {

			buffType = BubbleFishDefinition.eBuffType.None;
			coralDamage = ballPrefab.coralDamage;

			foreach (Ball ball in ballArray)
			{
				ball.damage = ballPrefab.damage;
				ball.coralDamage = coralDamage;
                ball.BroadcastMessage("Recover", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void StarFishChange()
	{
		buffType = BubbleFishDefinition.eBuffType.Starfish;

		// Works on a copy because StarFish can add clones to ballArray before its first yield,
		// which would break a live enumeration of the list.
		Ball[] ballColliderArray = (Ball[])ballArray.ToArray(typeof(Ball));

		foreach(var ball in ballColliderArray) {
			StartCoroutine(StarFish(ball));
		}
    }

    IEnumerator StarFish(Ball ball)
    {
	    // Each step rechecks the buff, so a different buff or a lost life cancels any pending
	    // splits.
	    if (buffType != BubbleFishDefinition.eBuffType.Starfish)
	        yield break;
        ball.BroadcastMessage("Starfish", SendMessageOptions.DontRequireReceiver);
        ball.damage = ballPrefab.damage;
        ball.coralDamage = ballPrefab.coralDamage;

        // Waits until the ball's script is enabled before cloning it.
        while (!ball.enabled) {
            if (buffType != BubbleFishDefinition.eBuffType.Starfish)
                yield break;
            yield return null;
        }

        // Each ball becomes four: three clones at its position, each counted in ballCount and
        // launched in a random direction with x and y in [-1, 1].
        for (int i = 0; i < 3; i++) {
			ballCount++;
            Ball newBall = Instantiate(ball, ball.transform.position, ball.transform.rotation) as Ball;
			ballArray.Add(newBall);

			if (slowSpeedTime)
				newBall.SendMessage("SlowSpeed", SendMessageOptions.DontRequireReceiver);

			newBall.transform.localScale = Vector3.one;
			newBall.SendMessage("Action", new Vector3(Random.value * 2f - 1f, Random.value * 2f - 1f, 0f), SendMessageOptions.DontRequireReceiver);
			newBall.BroadcastMessage("Starfish", SendMessageOptions.DontRequireReceiver);
		}
	}

	public float GetDownLimit()
	{
		return downLimit;
	}

	public void BubbleFail()
    {
        GameManager.gameState = BubbleFishDefinition.eGameState.BubbleFail;
        FinishGame();
    }

    public void QuitGame()
    {
        GameManager.gameState = BubbleFishDefinition.eGameState.Quit;
        FinishGame();
    }

    public void AddLife(int addLife)
    {
        // Capped at 7, so 6 lives plus 3 gives 7.
        life = Mathf.Clamp(life + addLife, 0, 7);
        // Reopens play after FinishGame, so a later loss can end the game again.
        gameOver = false;

        GameManager.gameState = BubbleFishDefinition.eGameState.Start;
        if (setLifeDelegate != null)
        {
            setLifeDelegate.Invoke(life);
        }
    }

    public void SlowBallSpeed()
    {
        StartCoroutine(SlowBall());
    }

    IEnumerator SlowBall()
    {
        foreach (Ball ball in ballArray)
        {
            ball.SendMessage("SlowSpeed", SendMessageOptions.DontRequireReceiver);
        }

        slowSpeedTime = true;

        // Lasts 120 seconds of scaled time; the restore reaches only the balls tracked at that
        // moment.
        yield return new WaitForSeconds(120f);

        foreach (Ball ball in ballArray)
        {
            ball.SendMessage("RestoreSpeed", SendMessageOptions.DontRequireReceiver);
        }

        slowSpeedTime = false;
    }

    public void StartGame()
    {
        player.GetComponent<Controller>().enabled = true;
        GameManager.gameState = BubbleFishDefinition.eGameState.Start;
    }

    public bool NeverDead()
    {
        return neverDead;
    }
}
