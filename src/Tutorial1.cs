/*
 * Starts three Fungus flowcharts in a fixed order, each at most once, as a tutorial that waits on
 * player input. Update latches input flags every frame and checks each stage's condition. Stage 1
 * needs W, A, D and Shift plus enough game time. Stage 2 needs left and right clicks once stage 1
 * has run long enough. Stage 3 needs clicks in the top and bottom thirds of the screen once stage
 * 2 has run long enough.
 */
using Fungus;
using UnityEngine;

public class Tutorial1 : MonoBehaviour
{
    [Header("Fungus")]
    [SerializeField] private Flowchart fungus1;
    [SerializeField] private Flowchart fungus2;
    [SerializeField] private Flowchart fungus3;
    [Header("Fungus1 Settings")]
    [SerializeField] private float fungus1StartDelay = 8f;
    [Header("Fungus2 Settings")]
    [SerializeField] private float fungus2StartDelay = 8f;
    [Header("Fungus3 Settings")]
    [SerializeField] private float fungus3StartDelay = 8f;

    /// <summary>
    /// These flags latch: once set they are never cleared, so inputs may come in any order and any
    /// frames, even before an earlier stage has started.
    /// </summary>
    private bool wPressed;
    private bool aPressed;
    private bool dPressed;
    private bool shiftPressed;
    private bool leftClickPressed;
    private bool rightClickPressed;
    private bool topClickPressed;
    private bool bottomClickPressed;
    private bool fungus1Started = false;
    private bool fungus2Started = false;
    private bool fungus3Started = false;
    private float gameElapsedTime = 0f;
    /// <summary>
    /// Each timer counts only after its stage starts and gates the next stage. With the default 8s
    /// delays, stage 2 can begin no sooner than 16s of game time and stage 3 no sooner than 24s.
    /// </summary>
    private float fungus1ElapsedTime = 0f;
    private float fungus2ElapsedTime = 0f;

    private void Update()
    {
        gameElapsedTime += Time.deltaTime;

        if (Input.GetKeyDown(KeyCode.W))
            wPressed = true;
        if (Input.GetKeyDown(KeyCode.A))
            aPressed = true;
        if (Input.GetKeyDown(KeyCode.D))
            dPressed = true;
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
            shiftPressed = true;

        if (fungus1Started == false && gameElapsedTime >= fungus1StartDelay && wPressed && aPressed && dPressed && shiftPressed)
        {
            StartFungus1();
        }

        if (fungus1Started)
        {
            fungus1ElapsedTime += Time.deltaTime;
        }


        if (Input.GetMouseButtonDown(0))
            leftClickPressed = true;
        if (Input.GetMouseButtonDown(1))
            rightClickPressed = true;

        if (fungus2Started == false && fungus1Started && fungus1ElapsedTime >= fungus2StartDelay && leftClickPressed && rightClickPressed)
        {
            StartFungus2();
        }

        if (fungus2Started)
        {
            fungus2ElapsedTime += Time.deltaTime;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // mousePosition y counts up from the screen bottom. At a height of 1080, y >= 720 is
            // top and y <= 360 is bottom, while a middle click sets neither. The same left click
            // also counts for leftClickPressed above.
            float mouseY = Input.mousePosition.y;
            if (mouseY >= Screen.height * 2f / 3f)
                topClickPressed = true;
            if (mouseY <= Screen.height * 1f / 3f)
                bottomClickPressed = true;
        }

        if (fungus3Started == false && fungus2Started && fungus2ElapsedTime >= fungus3StartDelay && topClickPressed && bottomClickPressed)
        {
            StartFungus3();
        }
    }

    void StartFungus1()
    {
        // The flag is set before the null check, so a missing flowchart still counts as started,
        // keeping later stages reachable and stopping a rerun every frame.
        fungus1Started = true;
        if (fungus1 != null)
            fungus1.ExecuteBlock("Start");
        else
            Debug.LogWarning("Tutorial1: Fungus1がInspectorに設定されていません。");
    }

    void StartFungus2()
    {
        fungus2Started = true;
        if (fungus2 != null)
            fungus2.ExecuteBlock("Start");
        else
            Debug.LogWarning("Tutorial1: Fungus2がInspectorに設定されていません。");
    }

    void StartFungus3()
    {
        fungus3Started = true;
        if (fungus3 != null)
            fungus3.ExecuteBlock("Start");
        else
            Debug.LogWarning("Tutorial1: Fungus3がInspectorに設定されていません。");
    }
}
