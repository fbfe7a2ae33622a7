/*
 * Public methods that each set one story flag in GameStateManager.I to true; Start and Update do
 * nothing.
 */
using UnityEngine;

public class GlobalEventSwitcher : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {

    }

    public void MeetFather()
    {
        GameStateManager.I.SetMetFather(true);
    }
    public void DoorOpened()
    {
        GameStateManager.I.SetRedDoorOpened(true);
    }

    public void BathroomEntered()
    {
        GameStateManager.I.SetbathroomEntered(true);
    }
}
