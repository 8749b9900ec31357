/*
 * Plays a block-impact sound with random pitch and speed-scaled volume, but only while
 * camera_tumble reports a block being put down.
 */
using UnityEngine;

public class block_sfx : MonoBehaviour
{
    public AudioClip crashhard;
    public AudioClip crashsoft;
    AudioSource source;

    public CameraTumble camera_tumble;
    private float hitVol;


    void Awake(){
        // Needs an AudioSource on the same GameObject, because every later playback goes through
        // it.
        source = GetComponent<AudioSource>();
    }

    void OnCollisionEnter(Collision coll){
        

        if(camera_tumble.Putting_block_down){
            source.pitch = Random.Range(lowPitchRange, highPitchRange);
            // For example, a relative speed of 5 gives a volume of 5 × 0.2 = 1.0 and, being under
            // 10, plays the soft clip.
            hitVol = coll.relativeVelocity.magnitude * velToVol;

            if(camera_tumble.off_show){
                if(coll.relativeVelocity.magnitude < velocityClipSplit)
                    source.PlayOneShot(crashsoft, hitVol);
                else
                    source.PlayOneShot(crashhard, hitVol);
            }else{
                if(coll.relativeVelocity.magnitude < velocityClipSplit)
                    source.PlayOneShot(crashsoft, hitVol);
                else
                    source.PlayOneShot(crashhard, hitVol);
            }

        }
        
    }

    float lowPitchRange = .75f;
    float highPitchRange = 1.5f;
    float velToVol = .2f;
    /// <summary>
    /// Impact speeds below this pick crashsoft, and speeds at or above it pick crashhard.
    /// </summary>
    float velocityClipSplit = 10f;
}
