/*
 * Checks per-user settings: news categories from the OM database, info page and online message
 * preferences through UserPreferences, and the menu and form settings cached from WEBADMIN rows.
 * The user field is set through OrderTests.LoggedIn for each test, because xUnit creates a new
 * instance per test.
 */
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // TRADER1's (D00002) news categories (OM database), screen preferences and the front end's menu and form settings (WEBADMIN)
    public class PreferenceTests
    {
        private readonly User user = OrderTests.LoggedIn();

        [Fact]
        public void NewsCategoriesAndPreferencesAreTheUsersOwn()
        {
            DaldeRel.GenericResponse news = new NewsDetails().GetNewsCategoriesForUser("D00002", user.UserInfo.OMConString);
            Assert.Equal("1:Corporate Announcements,2:Market Commentary", string.Join(",", news.ResponseDataset.Tables[0].Rows.Cast<DataRow>()
                .Select(dr => dr["nVendorSegmentId"] + ":" + dr["sCategoryName"])));
            // A dealer code with no categories gets a false status.
            Assert.False(new NewsDetails().GetNewsCategoriesForUser("D00003", user.UserInfo.OMConString).ResponseStatus);

            // Removing every INFOPAGE row makes the first read find no preference, so the save
            // below is what creates one.
            Site.Sql("DELETE FROM tbl_UserPreference WHERE sPreference = 'INFOPAGE'");
            UserPreferences preferences = new UserPreferences { UserCode = "D00002" };
            preferences.GetInfoPagePreference(user, null);
            Assert.False(preferences.IsInfoPagePrefExists);
            Assert.True(preferences.SaveInfoPagePreference(user, true));
            preferences.GetInfoPagePreference(user, null);
            Assert.True(preferences.isInfoPageDefault);
            preferences.GetOnlineMsgModePreference();
            Assert.Equal("POPUP", preferences.OnlineMsgMode);
            // the single-interface template 1 values combined F&O positions at its preferred segment's broadcast; template 2 has no interop
            Assert.Equal(521, CommonMethods.CheckCombinedMktSegId("1", (int)Constants.CombinedFOSegmentId.BFO));
            Assert.Equal(0, CommonMethods.CheckCombinedMktSegId("2", (int)Constants.CombinedFOSegmentId.BFO));
        }

        [Fact]
        public void MenuAndFormSettingsAreCachedFromTheirRows()
        {
            // The cache helpers run inside Site.InWebRequest, and the lambda returns 0 because
            // InWebRequest takes a function that returns a value.
            Site.InWebRequest(() =>
            {
                Assert.Equal("Home,Trading,Order Entry,Order Book", string.Join(",", LanteTorMenu.GetMenuFromCache().Tables[0].Rows.Cast<DataRow>().Select(dr => dr["sMenuName"])));
                Assert.Equal(1, LanteTorFormManager.GetSessionTypeFromCache("OrderEntry"));
                Assert.Equal(0, LanteTorFormManager.GetViewStateTypeFromCache("OrderEntry"));
                // A form with no row gets view state type 1, where OrderEntry's row gives 0.
                Assert.Equal(1, LanteTorFormManager.GetViewStateTypeFromCache("NoSuchForm"));
                return 0;
            });
        }
    }
}
