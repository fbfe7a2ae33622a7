/*
 * Fades a material's alpha from 0 to 1 when the Player-tagged object enters this trigger. Start
 * caches the player and makes the material transparent. OnTriggerEnter filters by that cached
 * reference and the once-only option, then starts a coroutine that raises alpha each frame over
 * fadeDuration.
 */
using UnityEngine;
using System.Collections;

public class FadeMaterialAlphaOnTrigger : MonoBehaviour
{
    [Header("Target Material")]
    [SerializeField] private Material targetMaterial;

    [Header("Fade Settings")]
    [SerializeField] private float fadeDuration = 1.0f;

    [Header("Options")]
    [SerializeField] private bool playOnlyOnce = true;

    private bool hasPlayed = false;
    private GameObject player;

    private void Start()
    {
        // Playerタグのオブジェクトを最初に1回だけ取得
        player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            Debug.LogWarning("Playerタグを持つオブジェクトが見つかりません。");
        }

        // 初期状態を透明にしておく
        if (targetMaterial != null)
        {
            // Only alpha changes; the material's RGB is kept.
            Color c = targetMaterial.color;
            c.a = 0f;
            targetMaterial.color = c;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // 取得したPlayerかどうか判定
        if (other.gameObject != player)
        {
            return;
        }

        // With playOnlyOnce off, every entry starts a new fade, and several fade coroutines can
        // run at the same time.
        if (playOnlyOnce && hasPlayed)
        {
            return;
        }

        hasPlayed = true;
        StartCoroutine(FadeInMaterial());
    }

    private IEnumerator FadeInMaterial()
    {
        if (targetMaterial == null)
        {
            yield break;
        }

        float time = 0f;
        Color color = targetMaterial.color;
        color.a = 0f;
        targetMaterial.color = color;

        while (time < fadeDuration)
        {
            time += Time.deltaTime;
            // Example: with fadeDuration 1 and time 0.25, alpha is 0.25. Lerp clamps its factor,
            // so an overshooting last frame still gives 1.
            float alpha = Mathf.Lerp(0f, 1f, time / fadeDuration);

            color.a = alpha;
            targetMaterial.color = color;

            yield return null;
        }

        color.a = 1f;
        targetMaterial.color = color;
    }
}
