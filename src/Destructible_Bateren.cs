using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Destructible_Bateren : MonoBehaviour,IDamageable
{
    private Bateren bateren;

    private CharacterController cc;
    public int hp = 8;

    [Header("追跡対象")]
    [SerializeField]
    public Transform target;

    private Animator anim;

    [SerializeField]
    private FadeToScene fade;

    [SerializeField] private NavMeshAgent agent;

    public int tes = 8;

    private void Awake()
    {
        // The Animator is taken from target, so target must be assigned before Awake runs.
        anim = target.GetComponent<Animator>();

        bateren = GetComponent<Bateren>();
        cc = GetComponent<CharacterController>();
    }

    public void TakeDamage(int amount, Vector3 hitPoint, GameObject attacker)
    {
        Debug.Log(tes);
        // Death depends on tes, not hp, so eight hits kill with the default of 8. Only the hit
        // that brings tes to 0 starts it; further hits while it plays do nothing more.
        tes--;
      

      
        hp--;
        Debug.Log(tes);
        if(tes == 0)
        {

        agent.speed = 0;
            agent.enabled = false;
            anim.SetTrigger("die");
            StartCoroutine(GoScene());
            bateren.enabled = false;
            bateren.StopAllCoroutines();
            cc.enabled = false;
        }
    }

    public void TakeDamage()
    {
        Debug.Log("■hit!222■");
        hp--;
    }

  IEnumerator GoScene()
    {
        // The wait of six seconds lets the die animation play before the fade.
        yield return new WaitForSeconds(6f);
        fade.FadeToSceneGo();
    }
}
