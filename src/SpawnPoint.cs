/*
 * Marks a scene position and rotation that PlayerSpawner looks up by id.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public string id;
}
