/*
 * When targetObject enters this trigger, its PlayerMove is frozen through playerMovableFalse,
 * spawnIdInTarget is stored in GameStateManager.I.nextSpawnId, and Initiate.Fade is called with
 * scene, loadToColor and fadeTime.
 */
using UnityEngine;

public class CollisionFadeScene : MonoBehaviour
{
    [SerializeField] private GameObject targetObject;
    public string scene;
    public Color loadToColor = Color.black;
    public float fadeTime = 0.5f;
    private PlayerMove playerMove;

    // zoneInParamの参照
    [SerializeField] public string spawnIdInTarget;

    private void Start()
    {
        // targetObject must carry PlayerMove, because the trigger uses it without a check.
        playerMove = targetObject.GetComponent<PlayerMove>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == targetObject)
        {
            playerMove.playerMovableFalse();
            GameStateManager.I.nextSpawnId = spawnIdInTarget;
            Initiate.Fade(scene, loadToColor, fadeTime);
        }
    }


}
