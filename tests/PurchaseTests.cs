/*
 * Checks purchases at two levels: ShopTests tap through the shop in a full PlayerRun, and
 * PurchaseRuleTests build the library's buyers and loaders directly under RuleTests.InProcess,
 * stepping the engine with Engine.Run. Here the store declines payment, so a purchase is expected
 * to end as a failure, grant nothing and never reach the server's Buy endpoint. One test switches
 * the store to answer purchases, so a receipt is sent and the server's answer decides the outcome.
 */
using System;
using System.Linq;
using JALNEDOR.Purchase4;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        [Fact]
        public void A_shop_purchase_ends_unpaid_and_grants_nothing()
        {
            using (var run = new PlayerRun())
            {
                // Tapping the first item must leave life at 10/35 and send no Buy request.
                var output = run.Start("tap ShopButton", "show", "tap ShopItem1", "show");
                var shop = PlayerRun.Shown(output, 1);
                Assert.Contains("Price \"0.99$\"", shop);
                Assert.Contains("Lives \"35\"", shop);
                var after = PlayerRun.Shown(output, 2);
                Assert.Contains("ShopMessage \"The purchase did not go through.\"", after);
                Assert.Contains("LifeLabel \"10/35\"", after);
                Assert.Contains("[Store] purchase com.obveza.gradationpuzzle.life10 unpaid", output);
                Assert.DoesNotContain(run.Server.Requests, r => r.Path.EndsWith("/Buy"));
            }
        }

        [Fact]
        public void The_shop_shows_yen_prices_in_japanese()
        {
            using (var run = new PlayerRun())
            {
                // Switching the language to Japanese in settings changes the shop's price display
                // to yen.
                run.Start("tap SettingButton", "tap LanguageButton");
                Assert.Contains("Price \"￥120\"", PlayerRun.Shown(run.Start("tap ShopButton", "show")));
            }
        }
    }

    [Collection("Engine")]
    public class PurchaseRuleTests
    {
        const string Life10 = "com.obveza.gradationpuzzle.life10";

        [Fact]
        public void An_unpaid_purchase_reports_its_failure_once()
        {
            using (RuleTests.InProcess())
            {
                int successes = 0, failures = 0;
                // Three steps let the Android buyer load and start the store before the failure
                // arrives.
                var buyer = new JALNEDOR.Purchase4.Android.Consumable.ProductBuyer("player", Life10, p => successes++, p => failures++);
                Engine.Run(3);
                // The failure is delivered by hand once and must fire the failure callback exactly
                // once.
                buyer.OnPurchaseFailed(new Product(new ProductDefinition(Life10, ProductType.Consumable)), PurchaseFailureReason.PaymentDeclined);
                Assert.Equal(0, successes);
                Assert.Equal(1, failures);
                Assert.True(buyer.IsFailure);
            }
        }

        [Fact]
        public void An_iOS_purchase_restores_then_reaches_the_store_and_ends_unpaid()
        {
            using (RuleTests.InProcess())
            {
                int successes = 0, failures = 0;
                StandInStore.Log.Clear();
                // The store log shows the iOS buyer restores first and only then purchases.
                new JALNEDOR.Purchase4.iOS.Consumable.ProductBuyer("player", Life10, p => successes++, p => failures++);
                Engine.Run(5);
                Assert.Equal(new[] { "restore", "purchase " + Life10 }, StandInStore.Log);
                Assert.Equal(0, successes);
                Assert.Equal(1, failures);
            }
        }

        [Fact]
        public void A_purchase_without_a_receipt_is_left_pending()
        {
            using (RuleTests.InProcess())
            {
                // Null callbacks are enough here, because only ProcessPurchase's return value is
                // checked.
                var buyer = new JALNEDOR.Purchase4.Android.Consumable.ProductBuyer("player", Life10, null, null);
                Engine.Run(3);
                // A product made without a receipt leaves the purchase Pending instead of
                // completing it.
                Assert.Equal(PurchaseProcessingResult.Pending, buyer.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(Life10, ProductType.Consumable)))));
            }
        }

        [Fact]
        public void A_server_answer_with_purchaseState_false_counts_as_a_failure()
        {
            using (var server = RuleTests.InProcess())
            {
                int successes = 0, failures = 0;
                // Makes the store answer purchases with a receipt; it is reset in finally because
                // the setting is shared with later tests.
                StandInStore.AnswerPurchasesForTest(true);
                try
                {
                    var buyer = new JALNEDOR.Purchase4.Android.Consumable.ProductBuyer("player", Life10, p => successes++, p => failures++);
                    Engine.Run(5);
                    Assert.Equal(0, successes);
                    Assert.Equal(1, failures);
                    // The receipt reaches the Android Buy endpoint, and the server's purchaseState
                    // false becomes one failure.
                    var buy = server.Requests.Single(r => r.Path.EndsWith("/AndroidConsumable/Buy"));
                    Assert.Contains("TransactionID", buy.Form["receipt"]);
                    Assert.False(buyer.PurchaseJson.purchaseState);
                }
                finally
                {
                    StandInStore.AnswerPurchasesForTest(false);
                }
            }
        }

        [Theory]
        [InlineData(typeof(JALNEDOR.Purchase4.Android.Consumable.ProductLoader), "/AndroidConsumable/")]
        [InlineData(typeof(JALNEDOR.Purchase4.Android.Subscription.ProductLoader), "/AndroidSubscription/")]
        [InlineData(typeof(JALNEDOR.Purchase4.iOS.Consumable.ProductLoader), "/iOSConsumable/")]
        [InlineData(typeof(JALNEDOR.Purchase4.iOS.Subscription.ProductLoader), "/iOSSubscription/")]
        public void A_loader_gets_the_server_products_and_starts_the_store_with_them(Type loaderType, string path)
        {
            using (var server = RuleTests.InProcess())
            {
                var loaded = 0;
                Action<IPurchase> success = p => loaded++;
                // Each loader type is built by reflection with a player id, a success callback and
                // a null failure callback.
                var loader = (PurchaseBase)Activator.CreateInstance(loaderType, "player", success, null);
                Engine.Run(3);
                Assert.Equal(1, loaded);
                // The products come back in server order: the 10-life id, then the 35-life id.
                Assert.Equal(new[] { Life10, "com.obveza.gradationpuzzle.life35" }, loader.Products.Select(p => p.definition.storeSpecificId));
                Assert.Contains(server.Requests, r => r.Path.EndsWith(path + "GetJudgeProductInfo"));
            }
        }
    }
}
