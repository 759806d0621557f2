/*
 * Replaces the racing character with a fresh copy of finishPointChar placed at endPosition, then
 * plays a clip picked at random from UiManager's win or loss array on the copy's Animation
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationHandler : MonoBehaviour
{
    public Renderer charMesh;
    public Transform endPosition;

    [Space(15f)]

    public GameObject finishPointChar;

    public void PlayAnimOnChar(AnimationClip clip, string clipName)
    {
    }

    public void PlayAnimOnChar(bool won)
    {
        GameObject newchar = Instantiate(finishPointChar, Vector3.zero, Quaternion.identity);
        // The copy is kept inactive while it is placed and its animation stopped, and is shown in
        // one step afterwards.
        newchar.SetActive(false);
        Animation anim = newchar.GetComponent<Animation>();
        newchar.transform.position = endPosition.position;
        newchar.transform.rotation = endPosition.rotation;
        
        if(charMesh != null)
            charMesh.transform.parent.gameObject.SetActive(false);
        anim.Stop();
        newchar.SetActive(true);

        if (won)
        {
            // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
            // come up; an empty array throws here.
            AnimationClip clip = UiManager.instance.winAnimationClips[Random.Range(0, UiManager.instance.winAnimationClips.Length)];
            anim.AddClip(clip, clip.name);
            anim.Play(clip.name);
        }
        else
        {
            AnimationClip clip = UiManager.instance.looseAnimationClips[Random.Range(0, UiManager.instance.looseAnimationClips.Length)];
            anim.AddClip(clip, clip.name);
            anim.Play(clip.name);
        }
    }
}
