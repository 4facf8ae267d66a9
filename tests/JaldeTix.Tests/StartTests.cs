/*
 * Launches the device with default settings and checks that its first screen shows the five tabs,
 * with Home selected, and the four home tiles.
 */
using Xunit;

namespace JaldeTix.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheLauncherShowsTheFiveTabsAndTheHomeTilesFromTheApi()
        {
            using var phone = new Phone();
            Assert.Contains("tabs: [Home] | Tarjeta | Productos | Promociones | Tiendas", phone.Screen);
            foreach (var tile in new[] { "inicio", "productos", "recetas", "tips" })
                Assert.Contains("(image " + tile + ")", phone.Screen);
        }
    }
}
