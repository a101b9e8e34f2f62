/*
 * Shows a picture for an animal and drives its attack animation. AnimalIntroduce loads a sprite
 * named after the target and shows TargetImage for IntroduceShowTime seconds before hiding it.
 * Attack sets the Attack bool on the first Animator found under the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AnimalIntroduceManager : UnitySingleton<AnimalIntroduceManager>
{
    public Image TargetImage;
    public string AnimalIntroduceSpritePath = "UI/Animal/";
    public float IntroduceShowTime = 3;

    public void AnimalIntroduce(Transform target)
    {
        // An earlier picture's wait is dropped, so it cannot hide the new picture early.
        StopAllCoroutines();
        StartCoroutine(ShowIntroduce(target.name));
    }

    IEnumerator ShowIntroduce(string animal)
    {
        // The sprite path is the prefix plus the target's name, so a target named Cat with the
        // default prefix loads UI/Animal/Cat from a Resources folder.
        TargetImage.sprite = Resources.Load<Sprite>(AnimalIntroduceSpritePath + animal);
        TargetImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(IntroduceShowTime);
        TargetImage.gameObject.SetActive(false);
    }

    public void Attack(bool attack, Transform target)
    {
        if (target == null)
        {
            return;
        }

        // The search includes the target itself and its children, so the Animator may sit on a
        // child model.
        Animator animator = target.GetComponentInChildren<Animator>();
        if(animator == null)
        {
            Debug.LogWarning("AnimalIntroduceManager Attack Not Found Animator:" + target.name);
            return;
        }

        animator.SetBool("Attack", attack);
    }
}
