using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void ChapterTablesLoadThroughTheResourceManager()
    {
        var gsm = new GameScriptManager();
        var rm = new ResourceManager();
        rm.Init(gsm, new SoundResourceManager());
        rm.LoadGameScript("Chapter_0");

        Assert.Equal("ZoomIn", gsm.GetValue<ObjectList, string>("Desk", "ActionEventType1"));
        Assert.True(gsm.KeyCheck<ItemList>("Item_Key"));
        Assert.False(gsm.KeyCheck<ItemList>("Desk"));
        Assert.Equal(2, gsm.CountKey<ItemList>());
        Assert.Equal("Item_Letter", gsm.GetKey<ItemList>(1));
        Assert.Equal(string.Empty, gsm.GetKey<ItemList>(2));
        Assert.Equal("Setting", gsm.GetValue<GameText, string>("setting", "Eng"));
    }

    [Fact]
    public void FirstLoadingGaugeFillsBeforeBeforeLoadActivates()
    {
        Scenes.Register();
        SceneManager.LoadScene("FirstLoading");
        Host.Frame();
        var gauge = FirstLoadingUI.instance.LoadingGage;
        float seen = 0f;
        Assert.True(Host.RunUntil(() => { if (SceneManager.GetActiveScene().name == "FirstLoading") seen = gauge.fillAmount; return SceneManager.GetActiveScene().name == "BeforeLoad"; }, 600));
        Assert.Equal(1f, seen);
    }
}
