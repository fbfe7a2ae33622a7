/*
 * Removes its GameObject lifeTime seconds of scaled game time after Start runs.
 */
using UnityEngine;
using System.Collections;

public class DecalDestroyer : MonoBehaviour
{
    public float lifeTime = 5f;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(lifeTime);
        
        Destroy(gameObject);
    }
}
