/*
 * Plays game sound effects from anywhere through a static PlaySound call. The component registers
 * itself as the shared instance in Awake. PlaySound then switches on a soundGame value to choose
 * one of that instance's clip fields and plays it with PlayOneShot on the AudioSource attached to
 * the same object. Callers such as PetController pass only the enum value.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    /// <summary>
    /// instance holds the last SoundController to run Awake; a second copy in the scene would
    /// replace the first as the target of every PlaySound call.
    /// </summary>
    public static SoundController instance;
    /// <summary>
    /// There is one clip field for each soundGame value. The chicken clips are named soundtapchick
    /// and soundtapchickcage, while the enum uses tapchicken and tapchickcage. A clip left
    /// unassigned stays null.
    /// </summary>
    public AudioClip soundtapchick,
                                    soundtaprabbit,
                                    soundtapcow,
                                    soundtapgoat,
                                    soundtappig,
                                    soundtapsheep,
                                    soundtapchickcage,
                                    soundtapcowcage,
                                    soundtaprabbitcage,
                                    soundtapgoatcage,
                                    soundtappigcage,
                                    soundtapsheepcage,
                                    soundtapstone,
                                    soundtaptree,

                                    soundtaphole,
                                    soundlevelup,
                                    soundbtnclick,
                                    soundcollectcoin,
                                                    soundcollectgift,
                                                    soundcollectdiamond,
                                                    soundproduce,
                                                    soundseed,
                                                    soundcollectfield;
    /// <summary>
    /// The destroy and shovel clips are declared separately but are matched in the same switch as
    /// the rest.
    /// </summary>
    public AudioClip sounddestroysmalltree, sounddestroybigtree, sounddestroyrock, soundshovel;
    void Awake()
    {
        // The instance is set in Awake, so other scripts' Start can already play sounds.
        instance = this;
    }
    /// <summary>
    /// PlaySound is static and reads instance, so it depends on Awake having run on an object in
    /// the scene that also carries an AudioSource.
    /// </summary>
    public static void PlaySound(soundGame currentSound)
    {
        // Each case fetches the AudioSource with GetComponent on every call. PlayOneShot leaves
        // the source's own clip alone, so sounds triggered close together overlap instead of
        // cutting each other off. A value outside the enum's named members matches no case and
        // plays nothing.
        switch (currentSound)
        {
            case soundGame.tapchicken:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapchick);
                break;
            case soundGame.taprabbit:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtaprabbit);
                break;
            case soundGame.tapcow:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapcow);
                break;
            case soundGame.tapgoat:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapgoat);
                break;
            case soundGame.tappig:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtappig);
                break;
            case soundGame.tapsheep:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapsheep);
                break;
            case soundGame.tapchickcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapchickcage);
                break;
            case soundGame.taprabbitcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtaprabbitcage);
                break;
            case soundGame.tapcowcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapcowcage);
                break;
            case soundGame.tapgoatcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapgoatcage);
                break;
            case soundGame.tappigcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtappigcage);
                break;
            case soundGame.tapsheepcage:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapsheepcage);
                break;
            case soundGame.tapstone:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtapstone);
                break;
            case soundGame.taptree:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtaptree);
                break;
            case soundGame.taphole:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundtaphole);
                break;
            case soundGame.levelup:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundlevelup);
                break;
            case soundGame.btnclick:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundbtnclick);
                break;
            case soundGame.collectcoin:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundcollectcoin);
                break;
            case soundGame.collectgift:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundcollectgift);
                break;
            case soundGame.collectdiamond:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundcollectdiamond);
                break;
            case soundGame.seed:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundseed);
                break;
                // collectfield comes before produce here although produce comes first among the
                // clip fields; case order has no effect on which clip plays.
                case soundGame.collectfield:
                    instance.GetComponent<AudioSource>().PlayOneShot(instance.soundcollectfield);
                break;
            case soundGame.produce:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundproduce);
                break;
            case soundGame.destroysmalltree:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.sounddestroysmalltree);
                break;
            case soundGame.destroybigtree:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.sounddestroybigtree);
                break;
            case soundGame.destroyrock:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.sounddestroyrock);
                break;
            case soundGame.shovel:
                instance.GetComponent<AudioSource>().PlayOneShot(instance.soundshovel);
                break;
        }
    }
}

/// <summary>
/// The sound events PlaySound switches on, one for each clip.
/// </summary>
public enum soundGame
{
    /// <summary>
    /// The 27 values match the 27 clip fields one to one; a new value needs both a new field and a
    /// new case, or PlaySound plays nothing for it.
    /// </summary>
    tapchicken, taprabbit, tapcow, tapgoat, tappig, tapsheep,
    tapchickcage, taprabbitcage, tapcowcage, tapgoatcage, tappigcage, tapsheepcage,
    tapstone, taptree, taphole, levelup, btnclick, collectcoin, collectgift, collectdiamond,
    seed, collectfield, produce, destroysmalltree, destroybigtree, destroyrock, shovel
}
