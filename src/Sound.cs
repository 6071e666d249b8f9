/*
 * Holds the game's audio clips in inspector-set fields and arrays. Its Awake publishes the
 * component as The.sound, so other code reaches clips as The.sound.perfectSound and the like.
 */
using UnityEngine;

public class Sound : MonoBehaviour {

    public AudioClip[] drownSounds;    
    public AudioClip[] flips;
    public AudioClip perfectSound;
    public AudioClip waterSound;    
    public AudioClip midAir;    
    public AudioClip[] upgradeSounds;
    public AudioClip takeOff;
    public AudioClip jumpRamp;
    public AudioClip[] boostStartSounds;
    public AudioClip getCrown; 
    public AudioClip loseCrown;

    [Header("Physics")]
    public AudioClip[] touchWaterSounds;
    public AudioClip[] impactSounds;
    public AudioClip[] impactOtherSounds;
    public AudioClip[] crashSounds;

    [Header("Collectibles")]
    public AudioClip coinCollect;
    public AudioClip fuelCollect;
    public AudioClip luckyFindCollect;

    [Header("UI")]
    public AudioClip challengeCompletedPopup;
    public AudioClip confettiBurst;
    public AudioClip coinExplosion;
    public AudioClip click;
    public AudioClip popup;
    public AudioClip coinCount;
    public AudioClip socialUnlock;


	void Awake () {
        // Any later Sound instance replaces the earlier one, and the last to wake is the one used.
        The.sound = this;
	}	
	
}
