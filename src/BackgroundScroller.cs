/*
 * Moves every background left each frame and wraps any that reach x = -backgroundWidth to one
 * width right of the current rightmost one, forming an endless strip.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    [SerializeField] private Transform[] backgrounds; // 背景3枚
    [SerializeField] private float moveSpeed = 5f;    // 移動速度
    [SerializeField] private float backgroundWidth = 20f; // 背景の幅

    void Update()
    {
        // 背景を左に移動
        foreach (Transform bg in backgrounds)
        {
            bg.Translate(Vector3.left * moveSpeed * Time.deltaTime);
        }

        // 背景が画面外に出たら右側に移動
        for (int i = 0; i < backgrounds.Length; i++)
        {
            // The rightmost x is recomputed per wrap; for example, with width 20 and the rightmost
            // at 18, the tile moves to 38.
            if (backgrounds[i].position.x <= -backgroundWidth)
            {
                float rightMostX = GetRightMostX();
                backgrounds[i].position = new Vector3(rightMostX + backgroundWidth, backgrounds[i].position.y, backgrounds[i].position.z);
            }
        }
    }

    private float GetRightMostX()
    {
        // Starts at float.MinValue so any position replaces it; with no backgrounds, that value is
        // returned.
        float maxX = float.MinValue;
        foreach (Transform bg in backgrounds)
        {
            if (bg.position.x > maxX)
            {
                maxX = bg.position.x;
            }
        }
        return maxX;
    }
}
