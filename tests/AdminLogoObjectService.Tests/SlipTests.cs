/*
 * Each test fills a slip with hand-picked numbers, calls TotalCal and checks the derived fields
 * against values worked out by hand, so no service process is involved. The other tests check the
 * PropertyChanged names raised by a dispatch line and a DataTable round trip through
 * SerializeHelper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using AdminLogoObjectService.Classes;
using AdminLogoObjectService.Siniflar;
using Xunit;

namespace AdminLogoObjectService.Tests
{
    /// <summary>Slip totals for the client programs and DataTable transport.</summary>
    public class SlipTests
    {
        [Fact]
        public void TotalCal_applies_both_line_discount_kinds_the_footer_discount_and_vat()
        {
            clsSiparis sip = new clsSiparis { altIndType = 2, altIndTutar = 5.6 };
            sip.detay.Add(new clsSiparis.clsDetay { miktar = 4, birimFiyat = 12.5, kdv = 18, indType1 = 1, indYuzde1 = 10, indType2 = 2, indTutar2 = 9 });
            // With indType1 0 the percentage of 7 is ignored and reset to 0.
            sip.detay.Add(new clsSiparis.clsDetay { miktar = 2, birimFiyat = 10, kdv = 8, indType1 = 0, indYuzde1 = 7 });

            sip.TotalCal();

            Assert.Equal(new double[] { 50, 5, 20 }, new[] { sip.detay[0].tutar, sip.detay[0].indTutar1, sip.detay[0].indYuzde2 });
            Assert.Equal(0, sip.detay[1].indYuzde1);
            Assert.Equal(new double[] { 6, 70, 14 }, new[] { sip.toplamMiktar, sip.toplamTutar, sip.toplamIndirim });
            // The fixed footer discount of 5.6 against the 56 left after line discounts (45 − 9 +
            // 20) is 10%, which cuts 36 to 32.4 and 20 to 18.
            Assert.Equal(10, sip.altIndYuzde, 6);
            Assert.Equal(32.4, sip.detay[0].toplam, 6);
            Assert.Equal(18, sip.detay[1].toplam, 6);
            // 32.4 × 18% = 5.832 is expected as 5.83, so line VAT is taken to two decimals before
            // summing.
            Assert.Equal(5.83 + 1.44, sip.toplamKdv, 6);
        }

        [Fact]
        public void TotalCal_gives_zero_not_NaN_when_the_slip_nets_to_zero()
        {
            clsAracYuklemeFisi fis = new clsAracYuklemeFisi();
            fis.detay.Add(new clsAracYuklemeFisi.clsDetay { Price = 0, Amount = 3, Vat = 18 });

            fis.TotalCal();

            // A zero price nets every total to 0; any share taken from a zero total must come out
            // as 0, not NaN.
            Assert.Equal(new double[] { 0, 0, 0 }, new[] { fis.detay[0].toplam, fis.toplamKdv, fis.Net });
        }

        [Fact]
        public void Online_order_lines_keep_their_net_less_their_share_of_the_general_discount()
        {
            clsOnlineSiparis sip = new clsOnlineSiparis();
            sip.detay.Add(new clsOnlineSiparis.clsDetay { miktar = 10, birimFiyat = 10, kdv = 18 });
            sip.detay.Add(new clsOnlineSiparis.clsDetay { miktar = 4, birimFiyat = 25, kdv = 8 });

            sip.TotalCal();
            Assert.Equal(new double[] { 100, 18, 100, 8 }, new[] { sip.detay[0].toplam, sip.detay[0].kdvTutar, sip.detay[1].toplam, sip.detay[1].kdvTutar });

            // A fixed 20 off a 200 total is 10%, so each 100 line drops to 90 and its VAT to 16.2
            // and 7.2; running TotalCal again starts from the line amounts, not from the already
            // discounted totals.
            sip.genelIndirim.Add(new clsOnlineSiparis.clsIndirim { type = 2, tutar = 20 });
            sip.TotalCal();
            Assert.Equal(new double[] { 90, 16.2, 90, 7.2 }, new[] { sip.detay[0].toplam, sip.detay[0].kdvTutar, sip.detay[1].toplam, sip.detay[1].kdvTutar });
        }

        [Fact]
        public void Retail_invoice_line_with_a_vat_inclusive_price_carries_the_vat_inside_it()
        {
            clsPerakendeFatura fis = new clsPerakendeFatura();
            fis.detay.Add(new clsPerakendeFatura.clsDetay { miktar = 2, birimFiyat = 118, kdv = 18, incvat = 1 });
            fis.detay.Add(new clsPerakendeFatura.clsDetay { miktar = 1, birimFiyat = 50, kdv = 8 });

            fis.TotalCal();

            // With incvat 1, 2 × 118 = 236 already holds 18% VAT: 236 / 1.18 = 200, giving 36. The
            // other line adds 8% on top: 50 + 4 = 54.
            Assert.Equal(new double[] { 36, 4 }, new[] { fis.detay[0].kdvTutar, fis.detay[1].kdvTutar });
            Assert.Equal(236 + 54, fis.Net, 6);
        }

        [Fact]
        public void Dispatch_line_refresh_names_the_price_and_vat_properties()
        {
            clsOrderToDispatch.clsDetay det = new clsOrderToDispatch.clsDetay();
            HashSet<string> raised = new HashSet<string>();
            det.PropertyChanged += (o, e) => raised.Add(e.PropertyName);

            det.PropertyGuncelle();

            // The first argument is the superset, so all three names must be raised; the loop then
            // requires every raised name to be a real property.
            Assert.Subset(raised, new HashSet<string> { "PriceString", "Vat", "VatString" });
            foreach (string name in raised)
                Assert.NotNull(typeof(clsOrderToDispatch.clsDetay).GetProperty(name));
        }

        [Fact]
        public void SerializeHelper_round_trips_a_table_and_maps_null_to_empty()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ref", typeof(int));
            dt.Columns.Add("name", typeof(string));
            dt.Columns.Add("onhand", typeof(double));
            dt.Columns.Add("tarih", typeof(DateTime));
            dt.Rows.Add(1, "Malzeme 1", 2.5, new DateTime(2026, 12, 1));
            // The int −1 goes into the double column, and DBNull in name must come back as DBNull
            // rather than an empty string.
            dt.Rows.Add(2, DBNull.Value, -1, new DateTime(2026, 12, 2));

            DataTable back = SerializeHelper.Deserialize(SerializeHelper.Serialize(dt));

            Assert.Equal(typeof(double), back.Columns["onhand"].DataType);
            Assert.Equal(new object[] { 1, "Malzeme 1", 2.5, new DateTime(2026, 12, 1) }, back.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, back.Rows[1]["name"]);
            // A null table serializes to an empty array, and an empty array deserializes to null.
            Assert.Empty(SerializeHelper.Serialize(null));
            Assert.Null(SerializeHelper.Deserialize(new byte[0]));
        }
    }
}
