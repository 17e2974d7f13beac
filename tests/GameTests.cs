// The game's jobs, played through the example's levels and line handling, with the shipped text assets.
// One class, so that the engine's static state is never shared by two tests at once.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Builds the menu level afresh and returns its only behaviour.
    /// </summary>
    static MenuManager Menu()
    {
        Program.LoadLevel(0);
        return (MenuManager)Program.behaviours[0];
    }

    static UIManager Village(string languaje)
    {
        // The static language is set before the village is built and started.
        GameController.languaje = languaje;
        Program.LoadLevel(1);
        return (UIManager)Program.behaviours[0];
    }

    // Talks to a villager until the dialog closes; what was shown, speaker: text.
    static List<string> Talk(UIManager ui, string personaje)
    {
        List<string> shown = new List<string>();
        Program.Press("TalkTo " + personaje);
        // Stops after ten Fire1 presses, so a dialog that never closes cannot hang the test; each
        // line is recorded before the press that moves it on.
        for (int i = 0; i < 10 && ui.UIDialog.activeSelf; i++)
        {
            shown.Add(ui.pjhablandoText.text.Trim() + ": " + ui.dialogText.text.Trim());
            Program.Press("Fire1");
        }
        return shown;
    }

    [Fact]
    public void SpanishGivesThePlayButtonItsSpriteAndTheMenuGoesBackAndForth()
    {
        MenuManager menu = Menu();
        Program.Press("SelectLang -es");
        Assert.Equal("-es", GameController.languaje);
        // Same checks identity: the button shows the very sprite object in playES.
        Assert.Same(menu.playES, menu.playBtn.image.sprite);
        Assert.True(menu.mainCanvas.activeSelf);
        Assert.False(menu.languajeCanvas.activeSelf);
        // GoLangScreen turns the two canvases back the other way.
        Program.Press("GoLangScreen");
        Assert.True(menu.languajeCanvas.activeSelf);
        Assert.False(menu.mainCanvas.activeSelf);
    }

    [Fact]
    public void EnglishKeepsThePlayButtonAndTheVillageSpeaksEnglish()
    {
        MenuManager menu = Menu();
        Program.Press("SelectLang -en");
        Assert.NotSame(menu.playES, menu.playBtn.image.sprite);
        // Play asks for level 1, so Press has already rebuilt the level and behaviours[0] is now
        // the UIManager.
        Program.Press("Play");
        Assert.Equal("Fox: The old bard sang to the water, and it rained.", Talk((UIManager)Program.behaviours[0], "ZORRO")[0]);
    }

    [Fact]
    public void PlayLoadsTheVillageAndRestartTheMenu()
    {
        Menu();
        // No behaviour in the menu declares TalkTo, so Press only returns its message and runs no
        // frame.
        Assert.Equal("no button calls TalkTo GATO\n", Program.Press("TalkTo GATO"));
        Program.Press("Play");
        Assert.IsType<UIManager>(Program.behaviours[0]);
        Program.Press("Restart");
        Assert.IsType<MenuManager>(Program.behaviours[0]);
    }

    [Fact]
    public void MenuMusicStartsTheSecondSourceOnlyWhenNeitherPlays()
    {
        // These are the two sources that Build puts on the menu's object.
        AudioSource[] sources = Menu().GetComponents<AudioSource>();
        Assert.True(sources[1].isPlaying);
        sources[1].Stop();
        sources[0].Play();
        // With source 0 playing, GoMain leaves source 1 stopped; once both are stopped, the second
        // GoMain starts it.
        Program.Press("GoMain");
        Assert.False(sources[1].isPlaying);
        sources[0].Stop();
        Program.Press("GoMain");
        Assert.True(sources[1].isPlaying);
    }

    [Fact]
    public void EachVisitToAVillagerGoesOnFromWhereTheLastOneEnded()
    {
        UIManager ui = Village("-es");
        // The first visit shows two lines and leaves the cat's sound on source 1.
        Assert.Equal(new[] { "Bardove: Hola, gato. Soy Bardove, el bardo de la fiesta.", "Gato: Miau. El último bardo se fue sin tocar." }, Talk(ui, "GATO"));
        Assert.True(ui.groupOfPeople.activeSelf);
        Assert.Same(ui.gatoSound, ui.GetComponents<AudioSource>()[1].clip);
        // Each later visit shows one line; the fourth hides the cat's button, and a fifth visit
        // repeats the last line.
        Assert.Equal(new[] { "Gato: El zorro se acuerda de las canciones viejas." }, Talk(ui, "GATO"));
        Assert.Equal(new[] { "Gato: Hasta la cabra canta mejor." }, Talk(ui, "GATO"));
        Assert.True(ui.gatoBtn.gameObject.activeSelf);
        Assert.Equal(new[] { "Gato: Me aburro. Me voy a dormir." }, Talk(ui, "GATO"));
        Assert.False(ui.gatoBtn.gameObject.activeSelf);
        Assert.Equal(new[] { "Gato: Me aburro. Me voy a dormir." }, Talk(ui, "GATO"));

        Talk(ui, "ZORRO");
        // The fox's second visit starts from where the first ended, and the fox is hidden after
        // it.
        Assert.Equal(new[] { "Zorro: ¡Perros! Me voy.", "Bardove: Se fue corriendo." }, Talk(ui, "ZORRO"));
        Assert.False(ui.otherCharacter.activeSelf);
    }

    [Fact]
    public void TheGoatYodelsIsNotInterruptedAndGivesTheMusicBack()
    {
        UIManager ui = Village("-es");
        AudioSource music = ui.GetComponents<AudioSource>()[0];
        Program.Press("TalkTo CABRA");
        // Talking to the goat puts the yodel on the music source and shows the big goat.
        Assert.Same(ui.songYoddeling, music.clip);
        Assert.True(music.isPlaying && ui.bigGoat.gameObject.activeSelf);
        // Fire1 during the yodel, then a second TalkTo, and the goat's line still follows.
        Program.Press("Fire1");
        Program.Press("TalkTo CABRA");
        Assert.Equal("Eso es cantar, bardo.", ui.dialogText.text.Trim());
        Program.Press("Fire1");
        // After the last Fire1 the main clip plays again and the goat and the dialog are hidden.
        Assert.Same(ui.mainClip, music.clip);
        Assert.True(music.isPlaying);
        Assert.False(ui.bigGoat.gameObject.activeSelf || ui.UIDialog.activeSelf);
    }

    [Fact]
    public void ExaminingSpeaksAsBardoveAndNeverMixesWithTalking()
    {
        UIManager ui = Village("-es");
        // Examine comes first, so the later TalkTo leaves Bardove's line in place and hides both
        // the villager and the environment.
        Program.Press("Examine POZO");
        Program.Press("TalkTo CONEJO");
        Assert.Equal("Bardove: El pozo está seco.", ui.pjhablandoText.text + ": " + ui.dialogText.text.Trim());
        Assert.False(ui.otherCharacter.activeSelf || ui.enviromentObjects.activeSelf);
        Program.Press("Fire1");
        Assert.False(ui.UIDialog.activeSelf);
        Assert.True(ui.groupOfPeople.activeSelf && ui.enviromentObjects.activeSelf);

        Program.Press("TalkTo CONEJO");
        // In the other order the villager's line stays, and Examine does not replace it.
        Program.Press("Examine CARTEL");
        Assert.Equal("Yo solo quiero que crezcan las zanahorias.", ui.dialogText.text.Trim());
    }

    [Fact]
    public void PlayTimeComesAfterAllFiveVillagersAndEndsTheTalking()
    {
        UIManager ui = Village("-es");
        foreach (string personaje in new[] { "GATO", "ZORRO", "CHANCHO", "CIERVO" })
        {
            Talk(ui, personaje);
        }
        // After the fifth villager, CABRA, playTime stays hidden; it appears only after CONEJO,
        // the sixth Talk.
        Talk(ui, "CABRA");
        Assert.False(ui.playTime.gameObject.activeSelf);
        Talk(ui, "CONEJO");
        Assert.True(ui.playTime.gameObject.activeSelf);

        // Examining PLAYTIME shows the question and the three song names.
        Program.Press("Examine PLAYTIME");
        Assert.Equal("Es hora de tocar. ¿Qué canción?", ui.decisionText.text.Trim());
        Assert.Equal(new[] { "La canción del agua", "La canción de la tierra", "La canción del fuego" }, new[] { ui.song1.text.Trim(), ui.song2.text.Trim(), ui.song3.text.Trim() });
        // Once playTime is shown, a villager's dialog closes on Fire1 and leaves the group hidden
        // too.
        Program.Press("TalkTo GATO");
        Program.Press("Fire1");
        Assert.False(ui.UIDialog.activeSelf || ui.groupOfPeople.activeSelf);
    }

    [Fact]
    public void ASongPlaysTypesItsEndingAndFire1ShowsTheCredits()
    {
        UIManager ui = Village("-es");
        // "3" converts to the song number; the fire song plays and the ending text is typed out.
        Program.Press("PlaySong 3");
        Assert.Same(ui.songFire, ui.GetComponents<AudioSource>()[0].clip);
        Assert.Same(ui.youngBard, ui.fadeINChar.sprite);
        Assert.True(ui.fadeINChar.gameObject.activeSelf && ui.endingText.gameObject.activeSelf);
        Assert.False(ui.cabraBtn.gameObject.activeSelf);
        Assert.Equal("Bardove tocó la canción del bardo joven. El pueblo bailó alrededor del fuego hasta el amanecer.", ui.endingText.text.Trim());
        // Fire1 after the ending shows the end image and swaps the ending text for the credits.
        Program.Press("Fire1");
        Assert.True(ui.theEndImg.gameObject.activeSelf);
        Assert.StartsWith("Doe, Alex", ui.endingText.text);

        // A new Village call rebuilds every object, so nothing from the fire song carries over.
        ui = Village("-es");
        Program.Press("PlaySong 2");
        Assert.Same(ui.songEarth, ui.GetComponents<AudioSource>()[0].clip);
        // The earth song does not fade in the young bard.
        Assert.False(ui.fadeINChar.gameObject.activeSelf);
        Assert.StartsWith("Bardove le cantó a la tierra.", ui.endingText.text);
    }
}
