/*
 * Plays the game's sound effects in response to CommonEvents notifications. Start notifies the
 * music manager, sets SoundSource's volume from the saved sound setting, and loads each clip from
 * Resources into static fields unless a clip is already held. It then attaches one handler per
 * event, and OnDestroy removes the same set. Each handler plays a one-shot on SoundSource at a
 * fixed volume scale or, for collisions, at the volume passed in. Goal, hit and wood-break sounds
 * are picked at random from a few variants.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Every clip in this class plays through this source.
    /// </summary>
    public AudioSource SoundSource;
    public AudioSource RunSource;

    /// <summary>
    /// The clips are static, so the first instance's Start loads them and later instances, such as
    /// after a level reload, reuse them; the null checks in Start skip Resources.Load for any clip
    /// already held.
    /// </summary>
    static AudioClip jumpClip;
    static AudioClip energyClip;
    static AudioClip coinClip;
    static AudioClip keyClip;
    static AudioClip blasterClip;
    static AudioClip teleportClip;
    static AudioClip unlockClip;
    static AudioClip sawtriggerClip;
    static AudioClip deflateClip;
    static AudioClip loseClip;
    static AudioClip woodBreak1Clip;
    static AudioClip woodBreak2Clip;
    static AudioClip woodBreak3Clip;
    static AudioClip levelWinClip;
    static AudioClip hit1Clip;
    static AudioClip hit2Clip;
    static AudioClip hit3Clip;
    static AudioClip hit4Clip;
    static AudioClip goal1Clip;
    static AudioClip goal2Clip;
    static AudioClip goal3Clip;
    static AudioClip goal4Clip;

    /// <summary>
    /// The first swipe event clears this flag, and later swipes return early.
    /// </summary>
    bool firstSwipe = true;
    /// <summary>
    /// This is set when the character falls, after the lose sound has started.
    /// </summary>
    bool fallDowned;
    bool levelComplited;
    float prevJump;

    void Start()
    {
        // The music manager is told about the new level before any settings or clips are handled
        // here.
        BackgroundMusicManager.NewLevelLoaded();
        // A missing SoundOn key counts as on; any stored value other than 1 mutes SoundSource, so
        // a stored 0 gives volume 0.
        int soundOn = PlayerPrefs.HasKey("SoundOn") ? PlayerPrefs.GetInt("SoundOn") : 1;
        SoundSource.volume = soundOn == 1 ? 1 : 0;

        if (jumpClip == null)
        {
            jumpClip = Resources.Load<AudioClip>("Sound/jump");
        }

        if (coinClip == null)
        {
            coinClip = Resources.Load<AudioClip>("Sound/coin");
        }

        if (keyClip == null)
        {
            keyClip = Resources.Load<AudioClip>("Sound/key");
        }

        if (blasterClip == null)
        {
            blasterClip = Resources.Load<AudioClip>("Sound/blaster");
        }

        if (teleportClip == null)
        {
            teleportClip = Resources.Load<AudioClip>("Sound/teleport");
        }

        if (unlockClip == null)
        {
            unlockClip = Resources.Load<AudioClip>("Sound/unlock");
        }

        if (sawtriggerClip == null)
        {
            sawtriggerClip = Resources.Load<AudioClip>("Sound/sawtrigger");
        }

        if (deflateClip == null)
        {
            deflateClip = Resources.Load<AudioClip>("Sound/deflate");
        }

        if (loseClip == null)
        {
            loseClip = Resources.Load<AudioClip>("Sound/lose");
        }

        if (woodBreak1Clip == null)
        {
            woodBreak1Clip = Resources.Load<AudioClip>("Sound/woodbreak1");
        }

        if (woodBreak2Clip == null)
        {
            woodBreak2Clip = Resources.Load<AudioClip>("Sound/woodbreak2");
        }

        if (woodBreak3Clip == null)
        {
            woodBreak3Clip = Resources.Load<AudioClip>("Sound/woodbreak3");
        }

        if (levelWinClip == null)
        {
            levelWinClip = Resources.Load<AudioClip>("Sound/levelwin");
        }

        if (hit1Clip == null)
        {
            hit1Clip = Resources.Load<AudioClip>("Sound/hit1");
        }

        if (hit2Clip == null)
        {
            hit2Clip = Resources.Load<AudioClip>("Sound/hit2");
        }

        if (hit3Clip == null)
        {
            hit3Clip = Resources.Load<AudioClip>("Sound/hit3");
        }

        if (hit4Clip == null)
        {
            hit4Clip = Resources.Load<AudioClip>("Sound/hit4");
        }

        if (goal1Clip == null)
        {
            goal1Clip = Resources.Load<AudioClip>("Sound/goal1");
        }

        if (goal2Clip == null)
        {
            goal2Clip = Resources.Load<AudioClip>("Sound/goal2");
        }

        if (goal3Clip == null)
        {
            goal3Clip = Resources.Load<AudioClip>("Sound/goal3");
        }

        if (goal4Clip == null)
        {
            goal4Clip = Resources.Load<AudioClip>("Sound/goal4");
        }

        // Handlers are attached only after every clip load, so any event raised afterwards finds
        // its clip field set.
        CommonEvents.GameSwipe += GameSwipeHandler;
        CommonEvents.CharacterFallDown += CharacterFallDownHandler;
        CommonEvents.PauseEvent += PauseEventHandler;
        CommonEvents.Jump += JumpHandler;
        CommonEvents.KeyEngineCollider += KeyEngineColliderHandler;
        CommonEvents.Teleport += TeleportHandler;
        CommonEvents.GetKey += GetKeyHandler;
        CommonEvents.CoinTrigger += CoinTriggerHandler;
        CommonEvents.GetJumpEnergy += GetJumpEnergyHandler;
        CommonEvents.JustCollision += JustCollisionHandler;
        CommonEvents.UnlockDoor += UnlockDoorHandler;
        CommonEvents.SawTrigger += SawTriggerHandler;
        CommonEvents.CharacterTeleported += RobotTeleportDisappearEventHandler;
        CommonEvents.FloorTileBreakEvent += FloorTileBreakEventHandler;
        CommonEvents.UnlimJump += UnlimJumpHandler;
    }

    void OnDestroy()
    {
        // The events are reached through the CommonEvents type and keep each handler until it is
        // removed, so every subscription made in Start is undone here to stop a destroyed manager
        // from being called on later events.
        CommonEvents.GameSwipe -= GameSwipeHandler;
        CommonEvents.CharacterFallDown -= CharacterFallDownHandler;
        CommonEvents.PauseEvent -= PauseEventHandler;
        CommonEvents.Jump -= JumpHandler;
        CommonEvents.KeyEngineCollider -= KeyEngineColliderHandler;
        CommonEvents.Teleport -= TeleportHandler;
        CommonEvents.GetKey -= GetKeyHandler;
        CommonEvents.CoinTrigger -= CoinTriggerHandler;
        CommonEvents.GetJumpEnergy -= GetJumpEnergyHandler;
        CommonEvents.JustCollision -= JustCollisionHandler;
        CommonEvents.UnlockDoor -= UnlockDoorHandler;
        CommonEvents.SawTrigger -= SawTriggerHandler;
        CommonEvents.CharacterTeleported -= RobotTeleportDisappearEventHandler;
        CommonEvents.FloorTileBreakEvent -= FloorTileBreakEventHandler;
        CommonEvents.UnlimJump -= UnlimJumpHandler;
    }

    private void GameSwipeHandler(CommonEvents.SwipeType t)
    {
        if (!firstSwipe)
        {
            return;
        }

        firstSwipe = false;
    }

    private void CharacterFallDownHandler()
    {
        // 0.8 is PlayOneShot's volume scale, which is relative to SoundSource.volume, so a muted
        // source stays silent.
        SoundSource.PlayOneShot(loseClip, 0.8f);
        fallDowned = true;
    }

    /// <summary>
    /// This handler stays subscribed with an empty body, so pausing plays no sound.
    /// </summary>
    private void PauseEventHandler(bool pause)
    {
    }

    private void JumpHandler()
    {
    }

    private void KeyEngineColliderHandler()
    {
        SoundSource.PlayOneShot(blasterClip, 0.4f);
    }

    private void TeleportHandler()
    {
        // Random.value lies in [0, 1], and the four ranges cover it without overlap, so exactly
        // one goal clip plays; for example, 0.6 picks goal3, and 1.0 falls in the last range.
        float rnd = Random.value;
        if (rnd < 0.25f)
        {
            SoundSource.PlayOneShot(goal1Clip);
        }

        if (rnd >= 0.25 && rnd < 0.5)
	{
	        SoundSource.PlayOneShot(goal2Clip);
	    }

        if (rnd >= 0.5 && rnd < 0.75)
	    {
	        SoundSource.PlayOneShot(goal3Clip);
	    }

        if (rnd >= 0.75)
	    {
	        SoundSource.PlayOneShot(goal4Clip);
	    }

        // This marks the level as finished once the goal sound has been started.
        levelComplited = true;
    }

    private void RobotTeleportDisappearEventHandler()
    {
        SoundSource.PlayOneShot(teleportClip);
    }

    private void GetKeyHandler()
    {
        SoundSource.PlayOneShot(keyClip, 0.8f);
    }

    private void CoinTriggerHandler()
    {
        SoundSource.PlayOneShot(coinClip, 0.6f);
    }

    /// <summary>
    /// The energy amount is not read; every pickup plays the same deflate sound at 0.7.
    /// </summary>
    private void GetJumpEnergyHandler(int e)
    {
        SoundSource.PlayOneShot(deflateClip, 0.7f);
    }

    private void JustCollisionHandler(float v)
    {
        // v scales the hit volume directly, so v = 0.5 plays the chosen clip at half of
        // SoundSource's volume; the clip is picked with the same four equal bands as in
        // TeleportHandler.
        float rnd = Random.value;
        if (rnd < 0.25f)
        {
            SoundSource.PlayOneShot(hit1Clip, 1f * v);
        }

        if (rnd >= 0.25 && rnd < 0.5)
	    {
	        SoundSource.PlayOneShot(hit2Clip, 1f * v);
	    }

        if (rnd >= 0.5 && rnd < 0.75)
	    {
	        SoundSource.PlayOneShot(hit3Clip, 1f * v);
	    }

        if (rnd >= 0.75)
	    {
	        SoundSource.PlayOneShot(hit4Clip, 1f * v);
	    }
    }

    private void UnlimJumpHandler()
    {
    }

    private void UnlockDoorHandler()
    {
        SoundSource.PlayOneShot(unlockClip, 0.6f);
    }

	private void FloorTileBreakEventHandler()
	{
        // Bands of 30%, 40% and 30% pick one of three break sounds, each at its own volume; for
        // example, 0.5 plays woodBreak2 at 0.3.
        float rnd = Random.value;
        if (rnd < 0.3f)
        {
	        SoundSource.PlayOneShot(woodBreak1Clip, 0.4f);
	    }

        if (rnd >= 0.3 && rnd < 0.7)
	    {
	        SoundSource.PlayOneShot(woodBreak2Clip, 0.3f);
	    }

        if (rnd >= 0.7)
	    {
	        SoundSource.PlayOneShot(woodBreak3Clip, 0.35f);
	    }
	}

    private void SawTriggerHandler()
    {
        // No volume scale is given, so the saw sound plays at the source's full volume.
        SoundSource.PlayOneShot(sawtriggerClip);
    }
}
