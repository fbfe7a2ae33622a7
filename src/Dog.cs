/*
 * Damages the player by one whenever the Player-tagged object found in Awake enters this trigger,
 * and plays the life UI animation only when GameStateManager reports that damage applied.
 */
using Fungus;
using UnityEngine;

public class Dog : MonoBehaviour
{
    private GameObject targetPlayer;
    private LifeUI lifeUI;

    private void Awake()
    {
        targetPlayer = GameObject.FindGameObjectWithTag("Player");
        lifeUI = GameObject.FindGameObjectWithTag("LifeComponent").GetComponent<LifeUI>();
    }

    private void OnTriggerEnter(Collider other)
    {
        //Playerにヒットした場合
        // ターゲット以外が当たっても無視
        if (other.gameObject != targetPlayer)
            return;
        GameStateManager.DamageResult result = GameStateManager.I.DamagePlayer(1);

        if (result.damaged)
        {
            Debug.Log("DogがPlayerにヒット");
            lifeUI.DamageAnimation(result.beforeHp, result.afterHp);

        }
    }


}
