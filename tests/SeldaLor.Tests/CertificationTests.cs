/*
 * Checks identity certification against the fixture's server. After init, a card is accepted, and
 * the server's status is kept both in UserDataPersistence and in what GetCertificationStatusAsync
 * reports. With AppInfo cleared, the server's refusal text comes back as the result's Description.
 * The view model test checks that Certificate trims both fields and completes its
 * TaskCompletionSource only when both are filled.
 */
using System.Threading.Tasks;
using SeldaLor.Models;
using SeldaLor.Models.Persistence;
using SeldaLor.Services.Core.Common;
using SeldaLor.ViewModels;
using Xunit;

namespace SeldaLor.Tests
{
    [Collection("platform")]
    public class CertificationTests
    {
        private readonly PlatformFixture _platform;

        public CertificationTests(PlatformFixture platform)
        {
            _platform = platform;
        }

        [Fact]
        public async Task CertificateSendsTheCardAndKeepsTheServersStatus()
        {
            await _platform.InitAsync();

            var result = await CertificationManager.CertificateAsync(CertificationType.IdCard, "11010519491231002X", "Li Lei");

            Assert.True(result.Success);
            Assert.Equal("Certified", UserDataPersistence.Instance.CertificationStatus);
            Assert.Equal("Certified", (await CertificationManager.GetCertificationStatusAsync()).Data);
        }

        [Fact]
        public async Task WithoutASetupTokenTheServerRefusesTheCard()
        {
            // Clearing AppInfo drops the token from any earlier init, so this test does not depend
            // on whether another test in the collection ran InitAsync first.
            ApplicationManager2.AppInfo = null;

            var result = await CertificationManager.CertificateAsync(CertificationType.IdCard, "11010519491231002X", "Li Lei");

            Assert.False(result.Success);
            Assert.Equal("unknown token", result.Description);
        }

        [Fact]
        public async Task TheFormHandsOnOnlyAFilledCard()
        {
            var vm = new CertificationViewModel(null) { Tcs = new TaskCompletionSource<AsyncProcessResult>() };

            // Both fields are trimmed, so a name that is only a space counts as empty: the tips
            // flag goes up and Tcs stays incomplete.
            vm.CardId = " 11010519491231002x ";
            vm.RealName = " ";
            vm.Certificate();
            Assert.True(vm.IsTipsEnable);
            Assert.False(vm.Tcs.Task.IsCompleted);

            vm.RealName = "Li Lei";
            vm.Certificate();
            Assert.False(vm.IsTipsEnable);
            // The card comes back packed into the result: the type in Data, the trimmed number in
            // Message and the name in Description. The lowercase x is kept, so trimming does not
            // change case.
            var card = await vm.Tcs.Task;
            Assert.Equal(CertificationType.IdCard, card.Data);
            Assert.Equal("11010519491231002x", card.Message);
            Assert.Equal("Li Lei", card.Description);
        }
    }
}
