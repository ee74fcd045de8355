/*
 * Checks the menu's quit path and scene switching. Once the disable timer lets the quit button
 * show, clicking it hides the button and shows a message, and a quit is requested between 0.4 s
 * and 0.7 s later. Loading the quit scene by name or by build index 2 also sets the quit flag, and
 * so does calling QuitApplication directly.
 */
using UnityEngine;
using Xunit;

public class QuitTests
{
    [Fact]
    public void Quit_button_shows_message_then_quit_scene_quits()
    {
        Engine.Fresh("viewer");
        var quit = Engine.Find<S_ZENRILIO_QUIT_FUNCTION>("Menu");
        var button = GameObject.Find("Menu/QuitButton");
        Engine.Find<S_ZENRILIO_DISABLE_QUIT_BUTTON>("Menu").disableQuitButtonFor3Seconds();
        PlayerLoop.Advance(1.1f);
        Assert.True(button.activeSelf);
        // Hiding the button and showing the message happen during the click itself, before any
        // step.
        button.GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
        Assert.False(button.activeSelf);
        Assert.True(quit.quitMessage.activeSelf);
        PlayerLoop.Advance(0.4f);
        Assert.False(PlayerLoop.QuitRequested);
        PlayerLoop.Advance(0.3f);
        Assert.True(PlayerLoop.QuitRequested);
        Assert.NotNull(GameObject.Find("Quit"));
    }

    [Fact]
    public void Scene_buttons_load_by_name_and_by_index()
    {
        Engine.Fresh("viewer");
        Engine.Find<S_ZENDARIX_BASIC_FUNCTIONS>("Menu").changeScene("quit_scene");
        PlayerLoop.Advance(0.1f);
        Assert.True(PlayerLoop.QuitRequested);

        Engine.Fresh("viewer");
        Engine.Find<MainMenu>("Menu").LoadScene(2);
        PlayerLoop.Advance(0.1f);
        Assert.True(PlayerLoop.QuitRequested);

        Engine.Fresh("viewer");
        Engine.Find<S_ZENDARIX_BASIC_FUNCTIONS>("Menu").QuitApplication();
        // QuitApplication sets the flag at once, with no loop step needed.
        Assert.True(PlayerLoop.QuitRequested);
    }
}
