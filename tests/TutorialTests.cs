using UnityEngine;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheFirstRunTutorialLeadsFromTapsToTheFirstHeartAndEndsForGood()
    {
        TestGame.New(tutorial: true);
        Assert.Contains("캐릭터를 터치", TestGame.Text("TutorialManager/txt_Guide"));
        var crying = TestGame.Get<CryingSystem>();
        var bg = crying.unimportantBgs[0];
        for (int i = 0; i < 75; i++) crying.OnClickBg();
        Engine.Frame();
        Assert.Equal(0.5f, bg.color.r, 3);

        for (int i = 0; i < 75; i++) crying.OnClickBg();
        Engine.Frame();
        Assert.Equal(1, PlayerData.CurrentHeartInMain);
        Assert.Equal(1f, bg.color.r);
        Assert.Contains("진화 화면", TestGame.Text("TutorialManager/txt_Guide"));
        var game = TestGame.Get<GameManager>();
        Assert.Equal(game.heartBtnTr.position, TestGame.Get<TutorialManager>().finger.position);

        game.OnClickGotoEvolution();
        Engine.Run(0.6f);
        Assert.Equal(ViewType.Evolution, game.CurrentViewType);
        Assert.Equal(0, PlayerData.CurrentHeartInMain);
        Assert.Equal(1, PlayerData.GetStoredStars(0));
        Assert.Equal(1, TestGame.Get<EvolutionSystem>().heartPool.childCount);
        Assert.Contains("첫 하트", TestGame.Text("TutorialManager/txt_Guide"));

        Engine.Run(1f);
        Assert.True(TutorialManager.instance == null);
        game.OnClickGotoMain();
        Engine.Run(0.6f);
        Assert.True(SimplePopUp.instance.IsShow());
        Assert.Equal("START", SimplePopUp.instance.txt_title.text);
        Assert.Equal(LanguageManager.popUpText[(int)PopUpTextType.Tutorial, 0], SimplePopUp.instance.txt_message.text);
        Assert.Empty(Engine.Errors);

        TestGame.Restart();
        Assert.True(TutorialManager.instance == null);
        Assert.Equal(1, PlayerData.GetStoredStars(0));
        TestGame.Get<CryingSystem>().OnClickBg();
        Engine.Frame();
        Assert.Equal(1f, TestGame.Get<CryingSystem>().unimportantBgs[0].color.r);
        Assert.Empty(Engine.Errors);
    }
}
