using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    [Theory]
    [InlineData(0, "text Donate 1: Donate")]
    [InlineData(1, "text Donate 1: Donar")]
    public void EachDonationAsksTheStoreAndUnpaidLeavesTheNoticeClosed(int language, string label)
    {
        Game.Start(Game.Played(language));
        Assert.Contains(label, Game.Run("load Store", "show"));
        // Cleared after the store has loaded, so only the requests from the three clicks are
        // compared.
        StandInStore.Asked.Clear();
        Game.Run("click DonationOne", "click DonationFive", "click DonationTen");
        Assert.Equal(new[] { "donation_one_dollar", "donation_five_dollars", "donation_ten_dollars" }, StandInStore.Asked);
        Assert.False(Game.On("CartelCompra", "Entrar"));
        Game.Run("click ExitButton", "wait 1");
        Assert.Equal("MainMenu", Game.Scene);
    }

    [Fact]
    public void APaidDonationOpensTheNoticeUntilOkAndTheScreenLetsGoOfTheEventWhenLeft()
    {
        Game.Start(Game.Played(0));
        Game.Run("load Store");
        StandInStore.AnswerPaid = true;
        Game.Run("click DonationFive");
        Assert.True(Game.On("CartelCompra", "Entrar"));
        Game.Run("click OkButton");
        var notice = Game.Named("CartelCompra").GetComponent<Animator>();
        Assert.False(notice.GetBool("Entrar"));
        var sound = Game.Find<StoreManager>().GetComponent<AudioSource>();
        Assert.Equal("ButtonSound", sound.clip.name);
        Assert.True(sound.isPlaying);

        Game.Run("load MainMenu");
        EventPurchaser.StateConsumible(true);
        Assert.False(notice.GetBool("Entrar"));
    }
}
