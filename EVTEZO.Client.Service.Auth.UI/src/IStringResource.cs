namespace EVTEZO.Client.Service.Auth.UI
{
    interface IStringResource
    {
        string MAIN_FORM_TEXT { get; }
        string MAIN_FORM_TITLE { get; }
        string MAIN_GUIDE_MSG { get; }
        string MAIN_USERID { get; }
        string MAIN_PASSWORD { get; }
        string BUTTON_SIGN_IN { get; }

        string ERROR_CONNECT { get; }
        string ERROR_AUTH { get; }
        string ERROR_PASSWORD { get; }
        string ERROR_ID { get; }
    }
}
