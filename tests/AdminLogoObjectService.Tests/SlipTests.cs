using System;
using System.Data;
using AdminLogoObjectService.Classes;
using AdminLogoObjectService.Siniflar;
using Xunit;

namespace AdminLogoObjectService.Tests
{
    /// <summary>Slip totals for the client programs (job 24) and DataTable transport (job 25).</summary>
    public class SlipTests
    {
        [Fact]
        public void TotalCal_applies_both_line_discount_kinds_the_footer_discount_and_vat()
        {
            clsSiparis sip = new clsSiparis { altIndType = 2, altIndTutar = 5.6 };
            sip.detay.Add(new clsSiparis.clsDetay { miktar = 4, birimFiyat = 12.5, kdv = 18, indType1 = 1, indYuzde1 = 10, indType2 = 2, indTutar2 = 9 });
            sip.detay.Add(new clsSiparis.clsDetay { miktar = 2, birimFiyat = 10, kdv = 8, indType1 = 0, indYuzde1 = 7 });

            sip.TotalCal();

            Assert.Equal(new double[] { 50, 5, 20 }, new[] { sip.detay[0].tutar, sip.detay[0].indTutar1, sip.detay[0].indYuzde2 });
            Assert.Equal(0, sip.detay[1].indYuzde1);
            Assert.Equal(new double[] { 6, 70, 14 }, new[] { sip.toplamMiktar, sip.toplamTutar, sip.toplamIndirim });
            Assert.Equal(10, sip.altIndYuzde, 6);
            Assert.Equal(32.4, sip.detay[0].toplam, 6);
            Assert.Equal(18, sip.detay[1].toplam, 6);
            Assert.Equal(5.83 + 1.44, sip.toplamKdv, 6);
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
            dt.Rows.Add(2, DBNull.Value, -1, new DateTime(2026, 12, 2));

            DataTable back = SerializeHelper.Deserialize(SerializeHelper.Serialize(dt));

            Assert.Equal(typeof(double), back.Columns["onhand"].DataType);
            Assert.Equal(new object[] { 1, "Malzeme 1", 2.5, new DateTime(2026, 12, 1) }, back.Rows[0].ItemArray);
            Assert.Equal(DBNull.Value, back.Rows[1]["name"]);
            Assert.Empty(SerializeHelper.Serialize(null));
            Assert.Null(SerializeHelper.Deserialize(new byte[0]));
        }
    }
}
