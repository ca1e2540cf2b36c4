/*
 * Names the UI panels as enum values, Menu 0 through PauseChallenge 5.
 */
using UnityEngine;



namespace Telrolin.ArcadeMachine.UI
{
    public enum PanelsViews
    {
        Menu,
        Store,
        Highscore,
        Pause,
        Gameover,
        PauseChallenge
    }
}
