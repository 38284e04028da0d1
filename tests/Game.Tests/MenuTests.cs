using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Host
{
    [Fact]
    public void StartFillsTheLoadingBarThenShowsMain()
    {
        Slider slider = null;
        Engine.OnSceneLoad = name =>
        {
            if (name != "Loading") return;
            var root = Root();
            slider = Add<Slider>(Make("slider", root));
            Add<LoadingControl>(slider.gameObject);
            root.SetActive(true);
        };
        SceneManager.LoadScene("Loading");
        Engine.Run(1.5f);
        Assert.InRange(slider.value, 0.1f, 0.9f);
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Engine.Run(1.6f);
        Assert.Equal(1f, slider.value);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        NoErrors();
    }
}
