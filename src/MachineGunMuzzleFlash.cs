/*
 * Pressing Return fires a burst that spawns shotCount muzzle flashes at this transform, interval
 * seconds apart, and isFiring blocks another burst until it ends. With the defaults this gives 12
 * flashes over 1.8 seconds.
 */
using UnityEngine;

public class MachineGunMuzzleFlash : MonoBehaviour
{
    [Header("発生させるプレハブ")]
    [SerializeField] private GameObject muzzleFlashPrefab;

    [Header("発生回数")]
    [SerializeField] private int shotCount = 12;

    [Header("発生間隔（秒）")]
    [SerializeField] private float interval = 0.15f;

    private bool isFiring;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return) && !isFiring)
        {
            StartCoroutine(FireRoutine());
        }
    }

    private System.Collections.IEnumerator FireRoutine()
    {
        isFiring = true;

        for (int i = 0; i < shotCount; i++)
        {
            GameObject flash = Instantiate(muzzleFlashPrefab, transform.position, transform.rotation);
            // Each copy is enlarged thirty times over its prefab scale.
            flash.transform.localScale *= 30f;

            yield return new WaitForSeconds(interval);
        }

        isFiring = false;
    }
}
