/*
 * Moves the player each frame from keys: W pushes it forward through the CharacterController at
 * walkSpeed, or at runSpeed with either Shift, and A/D turn it at GameStateManager's rotateSpeed,
 * with Animator bools mirroring the result. Once playerMovableFalse runs, nothing here turns
 * movement back on.
 */
using UnityEngine;

/// <summary>
/// Player controls: W walks (with Shift, runs), A/D turn. playerMovableFalse locks them for events.
/// </summary>
public class PlayerMove : MonoBehaviour
{
    // ギター攻撃を許可するか（シーンで設定）
    public bool guitarAttackEnabled;

    [Header("移動速度")]
    [SerializeField] private float walkSpeed = 2f;
    [SerializeField] private float runSpeed = 5f;

    private CharacterController characterController;
    private Animator anim;
    private bool movable = true;

    void Start()
    {
        characterController = GetComponent<CharacterController>();
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        if (!movable) return;

        bool walk = Input.GetKey(KeyCode.W);
        bool run = walk && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
        if (walk)
        {
            characterController.Move(transform.forward * ((run ? runSpeed : walkSpeed) * Time.deltaTime));
        }

        // 回転速度は GameStateManager の rotateSpeed（度/秒）
        float turn = 0f;
        if (Input.GetKey(KeyCode.A)) turn -= 1f;
        if (Input.GetKey(KeyCode.D)) turn += 1f;
        transform.rotation = transform.rotation * Quaternion.Euler(0f, turn * GameStateManager.I.rotateSpeed * Time.deltaTime, 0f);

        // Walk is cleared while running, so Walk and Run are never both set; A and D held together
        // give turn 0 and neither turn bool.
        SetAnimation(walk && !run, run, turn < 0f, turn > 0f);
    }

    void SetAnimation(bool walk, bool run, bool turnLeft, bool turnRight)
    {
        anim.SetBool("Walk", walk);
        anim.SetBool("Run", run);
        anim.SetBool("TurnLeft", turnLeft);
        anim.SetBool("TurnRight", turnRight);
    }

    // イベント中などで操作を止める
    public void playerMovableFalse()
    {
        movable = false;
        // Update returns early from now on, so the bools are cleared here or the last walk or turn
        // animation would stay on.
        SetAnimation(false, false, false, false);
    }
}
