/*
 * Each frame, samples Perlin noise along two time-scaled tracks to make a horizontal wind vector.
 * Each axis is noise minus 0.5, so it stays roughly between -0.5 and 0.5. The vector is scaled by
 * power and written as every non-null bone's force.
 */
using UnityEngine;

// 風DynamicBoneをバタバタしてくれるコンポーネント
public class DynamicBoneWind : MonoBehaviour {
    [Header("風の強さ")]
    public float power = 0.05f;

    [Header("風の速さ")]
    public float speed = 1.5f;

    [Header("風を当てるDynamicBone")]
    public DynamicBone[] bones;

    // 更新
    private void Update() {
        var windDirection = Vector3.right * (Mathf.PerlinNoise(Time.time * speed, 0) - 0.5f)
            + Vector3.forward * (Mathf.PerlinNoise(0, Time.time * speed) - 0.5f);

        var force = windDirection * power;
        foreach(var bone in bones) {
            if(bone != null) {
                bone.m_Force = force;
            }
        }
    }
}
