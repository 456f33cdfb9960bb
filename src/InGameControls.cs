namespace Service
{
    /// <summary>
    /// Turns the level's HUD controls on or off.
    /// </summary>
    public class InGameControls
    {
        public void TurnGameControlls(bool _state)
        {
            if (_state)
                MainController.instance.TurnOnControlls();
            else
                MainController.instance.TurnOffControlls();
        }
    }
}
