/*
 * Runs the in-game HUD: the lives counter, the bomb button and count, the pause button, the score
 * readout, animated life and shield bars, a short white flash after a bomb, and weapon icons with
 * level text. Start and restart reset the same HUD state from GameManagerScript.Instance values,
 * and restart also destroys every object tagged Enemy, Bonus or Laser. Other code pushes new
 * values in through setEnergy, setEnergyShield, loseLife, addScore and setHudShoot. FixedUpdate
 * then moves the bars toward their targets and runs the bomb cooldown and flash timers, and all of
 * it stops while the game manager reports pause.
 */
using UnityEngine;
using System.Collections.Generic;

public class HudScript : MonoBehaviour {

    public tk2dTextMesh nbLifeTxt;
    public tk2dButton bomb;
    public tk2dTextMesh nbBombTxt;

    /// <summary>
    /// In Start, each of these objects is rescaled through ConfigManager and anchored to the main
    /// camera.
    /// </summary>
    public List<GameObject> listAnchor;

    public GameObject btnPause;
    public GameObject textScore;
    public GameObject life;
    public GameObject lifeLife;
    public GameObject lifeShieldBar;
    public GameObject splashWhite;

    public AudioClip sndBtn;
    public AudioClip sndExplosion;

    public GameManagerScript gms;

    int _score;

    /// <summary>
    /// Each bar keeps a shown value (percentLife, percentLifeShield) and a target (the newPercent
    /// fields). setEnergy and setEnergyShield change only the target, and FixedUpdate moves the
    /// shown value by speedAnimLife per fixed step, so a drop from 1 to 0.25 takes 8 steps: seven
    /// of 0.1, then a clamp to 0.25.
    /// </summary>
    public float percentLifeShield;
    float newPercentLifeShield;
    float percentLife;
    float newPercentLife;
    float speedAnimLife = 0.1f;

    /// <summary>
    /// rateBomb is the cooldown, in seconds, loaded into nextBombTime after each bomb; damageBomb
    /// is dealt to every enemy a bomb hits.
    /// </summary>
    public float rateBomb;
    public float damageBomb;
    float nextBombTime;

    /// <summary>
    /// timeSplashWhite is how long, in seconds, the white flash stays visible after a bomb.
    /// </summary>
    float timeSplashWhite = 0.1f;
    float timeCurSplashWhite;

    void Start() {
        timeCurSplashWhite = 0;
        nextBombTime = 0;
        score = 0;
        percentLife = 1;
        newPercentLife = 1;
        percentLifeShield = 0;
        newPercentLifeShield = 0;
        splashWhite.GetComponent<Renderer>().enabled = false;
        // The label shows nbLife - 1, so with 3 lives it reads X2.
        nbLifeTxt.text = "X"+(GameManagerScript.Instance.nbLife - 1);
        nbLifeTxt.Commit();

        // Start is the only place the bomb and pause handlers are subscribed, so restart can reuse
        // this object without adding duplicate handlers.
        bomb.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(onBomb);

        nbBombTxt.text = "X" +GameManagerScript.Instance.nbBomb;
        nbBombTxt.Commit();

        tk2dButton pauseButton = btnPause.GetComponent<tk2dButton>();
        pauseButton.ButtonPressedEvent+= new tk2dButton.ButtonHandlerDelegate(onPause);

        foreach (GameObject iter in listAnchor) {
            ConfigManager.Instance.fixScale(iter.transform);
            tk2dCameraAnchor ta = iter.GetComponent<tk2dCameraAnchor>();
            ta.AnchorCamera = Camera.main;
        }

        ConfigManager.Instance.fixScale(splashWhite.transform);


        // Life-upgrade levels 0 to 3 widen the life bar frame from half width to full width; any
        // other level leaves its scale unchanged.
        switch (GameManagerScript.Instance.GetLevelUp(UpgradeType.Life)) {
            case 0:
                life.transform.localScale = new Vector3(0.5f, 1f, 1f);
                break;
            case 1:
                life.transform.localScale = new Vector3(0.66f, 1f, 1f);
                break;
            case 2:
                life.transform.localScale = new Vector3(0.82f, 1f, 1f);
                break;
            case 3:
                life.transform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }
        // Starts with every weapon icon, level label and frame hidden.
        resetHudShoot();
    }

    /// <summary>
    /// Resets the same values as Start without subscribing the buttons again, then clears the
    /// playfield. It also writes the bar scales directly, because FixedUpdate only rescales a bar
    /// while its shown value and target differ.
    /// </summary>
    public void restart() {
        timeCurSplashWhite =  0;
        nextBombTime = 0;
        score = 0;
        percentLife = 1;
        newPercentLife = 1;
        percentLifeShield = 0;
        newPercentLifeShield = 0;
        splashWhite.GetComponent<Renderer>().enabled = false;

        GameObject[] dest;
        dest = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject iter in dest) {
            Destroy(iter);
        }

        dest = GameObject.FindGameObjectsWithTag("Bonus");
        foreach (GameObject iter in dest) {
            Destroy(iter);
        }

        dest = GameObject.FindGameObjectsWithTag("Laser");
        foreach (GameObject iter in dest) {
            Destroy(iter);
        }

        nbLifeTxt.text = "X" + (GameManagerScript.Instance.nbLife - 1);
        nbLifeTxt.Commit();
        nbBombTxt.text = "X" + GameManagerScript.Instance.nbBomb;
        nbBombTxt.Commit();
        bomb.enabled = true;

        lifeLife.transform.localScale = new Vector3(percentLife, 1f, 1f);
        lifeShieldBar.transform.localScale = new Vector3(percentLifeShield, 1f, 1f);
        resetHudShoot();
    }

    /// <summary>
    /// When the app is paused, the game is paused only if the pause button is still enabled. The
    /// button's enabled state serves as the not-yet-paused flag, so a repeated pause event does
    /// nothing.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause == true) {
            tk2dButton pauseButton = btnPause.GetComponent<tk2dButton>();
            if (pauseButton.enabled) {
                SoundManager.Instance.pauseMusic();
                SoundManager.Instance.playSound(SoundType.Btn);
                pauseButton.enabled = false;
                bomb.enabled = false;
                GameManagerScript.Instance.pauseGame();
            }
        }
    }

    /// <summary>
    /// Called by the pause button and by the Escape key in FixedUpdate, which passes null; the
    /// argument is not read. Both buttons stay disabled until resume enables them again.
    /// </summary>
    void onPause(tk2dButton btn) {
        SoundManager.Instance.pauseMusic();
        SoundManager.Instance.playSound(SoundType.Btn);
        tk2dButton pauseButton = btnPause.GetComponent<tk2dButton>();
        pauseButton.enabled = false;
        bomb.enabled = false;
        GameManagerScript.Instance.pauseGame();
    }

    /// <summary>
    /// Undoes only the button disabling done by onPause; music and the game manager's pause state
    /// are not touched here.
    /// </summary>
    public void resume() {
        tk2dButton pauseButton = btnPause.GetComponent<tk2dButton>();
        pauseButton.enabled = true;
        bomb.enabled = true;
    }

    /// <summary>
    /// A bomb goes off only when the cooldown has run out and at least one bomb remains. It deals
    /// damageBomb to every Enemy-tagged object that has an EnemyScript, decrements the count,
    /// restarts the cooldown and shows the flash. A press during the cooldown is dropped, not
    /// queued.
    /// </summary>
    void onBomb(tk2dButton btn) {
        if(GameManagerScript.Instance.pause)
            return;
        if (nextBombTime <= 0 && GameManagerScript.Instance.nbBomb>0) {
            SoundManager.Instance.playSound(SoundType.Explosion);
            SoundManager.Instance.vibrate();
            GameObject[] dest;
            dest = GameObject.FindGameObjectsWithTag("Enemy");
            foreach(GameObject iter in dest){
                EnemyScript enScript = iter.GetComponent<EnemyScript>();
                if (enScript) {
                    enScript.damageEnemy(damageBomb);
                }
            }
            GameManagerScript.Instance.nbBomb--;
            nbBombTxt.text = "X" + GameManagerScript.Instance.nbBomb;
            nbBombTxt.Commit();
            nextBombTime = rateBomb;
            splashWhite.GetComponent<Renderer>().enabled = true;
            timeCurSplashWhite = timeSplashWhite;
            // The button is turned off once the last bomb is used; restart and resume turn it back
            // on.
            if (GameManagerScript.Instance.nbBomb == 0) {
                bomb.enabled = false;
            }
        }
    }

    /// <summary>
    /// Blends each channel linearly: t = 0 gives begin, t = 1 gives end and t = 0.5 gives the
    /// midpoint. t is not clamped.
    /// </summary>
    Color linearColor(Color begin, Color end, float t) {
        Color color = new Color();
        color.r = end.r * t + begin.r * (1 - t);
        color.g = end.g * t + begin.g * (1 - t);
        color.b = end.b * t + begin.b * (1 - t);
        color.a = end.a * t + begin.a * (1 - t);
        return color;
    }

    /// <summary>
    /// The value becomes the life bar's x scale once the animation reaches it, so 1 is full width
    /// and 0 is empty.
    /// </summary>
    public void setEnergy(float percent) {
       newPercentLife = percent;
    }

    public void setEnergyShield(float percent) {
        newPercentLifeShield = percent;
    }

    /// <summary>
    /// Refreshes the lives label. While lives remain, it snaps both bars to full life and an empty
    /// shield at once, skipping the animation.
    /// </summary>
    public void loseLife() {
        nbLifeTxt.text = "X" + (GameManagerScript.Instance.nbLife - 1);
        nbLifeTxt.Commit();
        if (GameManagerScript.Instance.nbLife > 0) {
            percentLife = 1;
            newPercentLife = 1;
            lifeLife.transform.localScale = new Vector3(1f, 1f, 1f);
            percentLifeShield = 0;
            newPercentLifeShield = 0;
            lifeShieldBar.transform.localScale = new Vector3(0f, 1f, 1f);
        }
    }

    /// <summary>
    /// Setting the score redraws the text, padded on the left with zeros to nine characters, so
    /// 1234 shows as 000001234; longer numbers are shown unpadded.
    /// </summary>
    public int score {
        set {
            _score = value;
            tk2dTextMesh scoreText = textScore.GetComponent<tk2dTextMesh>();
            scoreText.text = "" + score;
            for (int i = scoreText.text.Length; i < 9; ++i) {
                scoreText.text = "0" + scoreText.text;
            }
            scoreText.Commit();
        }
        get {
            return _score;
        }
    }

    public void addScore(int value) {
        // Goes through the setter, so the text updates too.
        score += value;
    }

    /// <summary>
    /// Time.deltaTime read inside FixedUpdate returns the fixed timestep, so each timer here counts
    /// down in real seconds.
    /// </summary>
    void FixedUpdate() {
        if(GameManagerScript.Instance.pause)
            return;

        if (nextBombTime > 0) {
            nextBombTime -= Time.deltaTime;
        } 

        if (timeCurSplashWhite > 0) {
            timeCurSplashWhite -= Time.deltaTime;
            if (timeCurSplashWhite <= 0) {
                splashWhite.GetComponent<Renderer>().enabled = false;
            }
        }

        // The step is clamped at the target, so the bar never overshoots and the comparison stops
        // once the two values are equal.
        if (percentLife != newPercentLife) {
            if (percentLife > newPercentLife) {
                percentLife -= speedAnimLife;
                if (percentLife < newPercentLife) {
                    percentLife = newPercentLife;
                }
            }else{
                percentLife += speedAnimLife;
                if (percentLife > newPercentLife) {
                    percentLife = newPercentLife;
                }
            }
            lifeLife.transform.localScale = new Vector3(percentLife, 1f, 1f);
        }

        if (percentLifeShield != newPercentLifeShield) {
            if (percentLifeShield > newPercentLifeShield) {
                percentLifeShield -= speedAnimLife;
                if (percentLifeShield < newPercentLifeShield) {
                    percentLifeShield = newPercentLifeShield;
                }
            } else {
                percentLifeShield += speedAnimLife;
                if (percentLifeShield > newPercentLifeShield) {
                    percentLifeShield = newPercentLifeShield;
                }
            }
            lifeShieldBar.transform.localScale = new Vector3(percentLifeShield, 1f, 1f);
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            onPause(null);
        }
    }

    /// <summary>
    /// fire, arc and bigLaser share the primary slot (lvlPrimary, cadrePrimary); missile has the
    /// secondary slot to itself.
    /// </summary>
    public GameObject arc;
    public GameObject fire;
    public GameObject bigLaser;
    public GameObject missile;

    public tk2dTextMesh lvlPrimary;
    public tk2dTextMesh lvlSecondary;
    public GameObject cadrePrimary;
    public GameObject cadreSecondary;

    /// <summary>
    /// Hides every weapon icon, level label and frame. The primary label text is preset to 0 over
    /// the fire upgrade level, but it stays hidden.
    /// </summary>
    public void resetHudShoot() {
        fire.GetComponent<Renderer>().enabled = false;
        lvlPrimary.GetComponent<Renderer>().enabled = false;
        lvlPrimary.text = 0 + "/" + GameManagerScript.Instance.levelUp[(int)UpgradeType.Power_Fire];
        lvlPrimary.Commit();
        arc.GetComponent<Renderer>().enabled = false;
        missile.GetComponent<Renderer>().enabled = false;
        bigLaser.GetComponent<Renderer>().enabled = false;
        lvlSecondary.GetComponent<Renderer>().enabled = false;

        cadrePrimary.GetComponent<Renderer>().enabled = false;
        cadreSecondary.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Shows a weapon's icon and its level as current/max, where max comes from
    /// GameManagerScript.Instance.levelUp for that weapon's upgrade. Showing one primary weapon
    /// hides the other two. Fire shows level as given and hides at level 0 or below; the others
    /// show level + 1 and hide only below 0, so Arc at level 0 with a max of 3 reads 1/3.
    /// </summary>
    public void setHudShoot(BonusScript.BonusType shoot, int level) {
        switch (shoot) {
            case BonusScript.BonusType.Fire:
                if (level <= 0) {
                    fire.GetComponent<Renderer>().enabled = false;
                    lvlPrimary.GetComponent<Renderer>().enabled = false;
                    cadrePrimary.GetComponent<Renderer>().enabled = false;
                    // A level of exactly 0 also hides arc and big laser, clearing the whole
                    // primary slot; a negative level hides only fire's elements.
                    if (level == 0) {
                        arc.GetComponent<Renderer>().enabled = false;
                        bigLaser.GetComponent<Renderer>().enabled = false;
                    }
                } else {
                    arc.GetComponent<Renderer>().enabled = false;
                    bigLaser.GetComponent<Renderer>().enabled = false;
                    fire.GetComponent<Renderer>().enabled = true;
                    lvlPrimary.text = level + "/" + GameManagerScript.Instance.levelUp[(int)UpgradeType.Power_Fire];
                    lvlPrimary.Commit();
                    lvlPrimary.GetComponent<Renderer>().enabled = true;
                    cadrePrimary.GetComponent<Renderer>().enabled = true;
                }
                break;
            case BonusScript.BonusType.Arc:
                if (level < 0) {
                    arc.GetComponent<Renderer>().enabled = false;
                    lvlPrimary.GetComponent<Renderer>().enabled = false;
                    cadrePrimary.GetComponent<Renderer>().enabled = false;
                    
                } else {
                    fire.GetComponent<Renderer>().enabled = false;
                    bigLaser.GetComponent<Renderer>().enabled = false;
                    arc.GetComponent<Renderer>().enabled = true;
                    lvlPrimary.text = (level + 1) + "/" + GameManagerScript.Instance.levelUp[(int)UpgradeType.Power_Arc];
                    lvlPrimary.Commit();
                    lvlPrimary.GetComponent<Renderer>().enabled = true;
                    cadrePrimary.GetComponent<Renderer>().enabled = true;
                }
                break;
            case BonusScript.BonusType.Missile:
                if (level < 0) {
                    missile.GetComponent<Renderer>().enabled = false;
                    lvlSecondary.GetComponent<Renderer>().enabled = false;
                    cadreSecondary.GetComponent<Renderer>().enabled = false;
                } else {
                    missile.GetComponent<Renderer>().enabled = true;
                    lvlSecondary.text = (level + 1) + "/" + GameManagerScript.Instance.levelUp[(int)UpgradeType.Power_Missile];
                    lvlSecondary.Commit();
                    lvlSecondary.GetComponent<Renderer>().enabled = true;
                    cadreSecondary.GetComponent<Renderer>().enabled = true;
                }
                break;
            case BonusScript.BonusType.BigLaser:
                if (level < 0) {
                    bigLaser.GetComponent<Renderer>().enabled = false;
                    lvlPrimary.GetComponent<Renderer>().enabled = false;
                    cadrePrimary.GetComponent<Renderer>().enabled = false;
                } else {
                    fire.GetComponent<Renderer>().enabled = false;
                    arc.GetComponent<Renderer>().enabled = false;
                    bigLaser.GetComponent<Renderer>().enabled = true;
                    lvlPrimary.text = (level + 1) + "/" + GameManagerScript.Instance.levelUp[(int)UpgradeType.Power_BigLaser];
                    lvlPrimary.Commit();
                    lvlPrimary.GetComponent<Renderer>().enabled = true;
                    cadrePrimary.GetComponent<Renderer>().enabled = true;
                }
                break;
        }
    }
}
