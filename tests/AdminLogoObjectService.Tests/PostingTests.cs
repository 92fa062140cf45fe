using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AdminLogoObjectService.Siniflar;
using Xunit;
using T = AdminLogoObjectService.clsIletisim.enumType;

namespace AdminLogoObjectService.Tests
{
    /// <summary>Each document request, posted through the ERP stand-in.</summary>
    public class PostingTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// Answer to a request that was handled without error; failures start with "False" instead,
        /// as the last two tests show.
        /// </summary>
        private const string Done = "True İşlem Tamamlandı";
        private static readonly DateTime Tarih = new DateTime(2026, 12, 1, 10, 30, 15);
        /// <summary>
        /// Hour, minute and second of Tarih packed into one integer, hour in the top byte down to
        /// second in the second-lowest byte: 10*16777216 + 30*65536 + 15*256 = 169742080, which the
        /// handlers must store as TIME.
        /// </summary>
        private const int Time = 10 * 16777216 + 30 * 65536 + 15 * 256;
        private readonly ServiceFixture service;

        public PostingTests(ServiceFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Asserting the answer first makes a failed post show as the service's error text, not as
        /// a field mismatch against an older record of the same type.
        /// </summary>
        private ServiceHost.Posted Post(T type, object document, string objectType)
        {
            Assert.Equal(Done, service.Send(type, document));
            return service.Last(objectType);
        }

        /// <summary>
        /// Reads the same field from each line, in line order, so a whole column can be compared at
        /// once.
        /// </summary>
        private static List<string> Values(IEnumerable<ServiceHost.Posted> lines, string field)
        {
            return lines.Select(l => l[field]).ToList();
        }

        /// <summary>The header that the order and dispatch handlers set from cari 1, depot 1, project 1 and salesman 1.</summary>
        private static void AssertHeader(ServiceHost.Posted r, string type, string salesmanField)
        {
            Assert.Equal(type, r["TYPE"]);
            Assert.Equal("120.001", r["ARP_CODE"]);
            Assert.Equal("PRJ.001", r["PROJECT_CODE"]);
            Assert.Equal("P.001", r[salesmanField]);
            Assert.Equal("1", r["SOURCE_WH"]);
            Assert.Equal("10", r["DIVISION"]);
            // Depot 1 gives SOURCE_WH 1 and DIVISION 10, and the date is written day.month.year
            // with dots, so 1 December 2026 reads "01.12.2026".
            Assert.Equal("01.12.2026", r["DATE"]);
            Assert.Equal(Time.ToString(), r["TIME"]);
        }

        [Fact]
        public void Siparis_posts_a_sales_order_with_its_discount_lines()
        {
            // Discount type 1 pairs with a percentage and type 2 with an amount, as the expected
            // discount lines below show; altIndYuzde 5 is the discount for the whole slip.
            clsSiparis sip = new clsSiparis { cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, tarih = Tarih, belgeNo = "B-1", altIndType = 1, altIndYuzde = 5 };
            sip.detay.Add(new clsSiparis.clsDetay { stokID = 2, miktar = 3, birimFiyat = 12.5, kdv = 18, birim = "ADET", indType1 = 1, indYuzde1 = 10, indType2 = 2, indTutar2 = 4 });
            ServiceHost.Posted r = Post(T.siparis, sip, "doSalesOrderSlip");

            AssertHeader(r, null, "SALESMAN_CODE");
            Assert.Equal("B-1", r["DOC_NUMBER"]);
            List<ServiceHost.Posted> lines = r.Lines();
            // The item line (TYPE 0) comes first, then three discount lines (TYPE 2): its 10
            // percent, its amount of 4, and last the slip-wide 5 percent.
            Assert.Equal(new[] { "0", "2", "2", "2" }, Values(lines, "TYPE"));
            // stokID 2 resolves to item code M.002, and depot 1's division 10 is repeated on the
            // line.
            Assert.Equal(new[] { "M.002", "3", "12.5", "18", "ADET", "10" },
                new[] { lines[0]["MASTER_CODE"], lines[0]["QUANTITY"], lines[0]["PRICE"], lines[0]["VAT_RATE"], lines[0]["UNIT_CODE"], lines[0]["DIVISION"] });
            Assert.Equal("10", lines[1]["DISCOUNT_RATE"]);
            // The amount discount is marked with CALC_TYPE 1 and keeps 4 in TOTAL, while the
            // percentage one above stores its rate in DISCOUNT_RATE.
            Assert.Equal(new[] { "1", "4" }, new[] { lines[2]["CALC_TYPE"], lines[2]["TOTAL"] });
            // The slip-wide discount is told apart from the line discounts by DETAIL_LEVEL 1.
            Assert.Equal(new[] { "1", "5" }, new[] { lines[3]["DETAIL_LEVEL"], lines[3]["DISCOUNT_RATE"] });
        }

        [Fact]
        public void SatisIrsaliye_posts_a_sales_dispatch_of_type_8()
        {
            clsSatisIrsaliye fis = new clsSatisIrsaliye { cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, tarih = Tarih };
            fis.detay.Add(new clsSatisIrsaliye.clsDetay { stokID = 1, miktar = 2, birimFiyat = 7, kdv = 8, birim = "KG" });
            ServiceHost.Posted r = Post(T.satisIrsaliye, fis, "doSalesDispatch");

            // Sales dispatches carry TYPE 8 and name the header salesman SALESMANCODE, where the
            // sales order used SALESMAN_CODE.
            AssertHeader(r, "8", "SALESMANCODE");
            ServiceHost.Posted line = r.Lines().Single();
            // SOURCEINDEX repeats depot 1 on the line, and the line's salesman field is spelled
            // SALEMANCODE, as the handler writes it.
            Assert.Equal(new[] { "M.001", "2", "7", "KG", "1", "P.001" },
                new[] { line["MASTER_CODE"], line["QUANTITY"], line["PRICE"], line["UNIT_CODE"], line["SOURCEINDEX"], line["SALEMANCODE"] });
        }

        [Fact]
        public void PerakendeSatisFaturasi_answers_the_invoice_id_and_number()
        {
            clsPerakendeFatura fis = new clsPerakendeFatura { fisNo = "PF-100", cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, tarih = Tarih };
            fis.detay.Add(new clsPerakendeFatura.clsDetay { stokID = 3, miktar = 1, birimFiyat = 118, kdv = 18, birim = "ADET" });
            // Send is called directly instead of Post because this answer is not the plain
            // completion text; it carries the new record's id and number, parsed with
            // clsRequest.GetDataEx.
            string answer = service.Send(T.perakendeSatisFaturasi, fis);

            clsRequest req = clsRequest.GetDataEx(answer);
            ServiceHost.Posted r = service.Last("doSalesInvoice");
            Assert.True(req.result);
            Assert.Equal("İşlem Tamamlandı", req.message);
            Assert.Equal(r.Ref, req.id);
            Assert.Equal("PF-100", req.no);
            AssertHeader(r, "7", "SALESMANCODE");
            // Retail invoice lines are expected with VAT_INCLUDED 1; only the first line is read,
            // as the line count is not checked here.
            Assert.Equal(new[] { "M.003", "1" }, new[] { r.Lines()[0]["MASTER_CODE"], r.Lines()[0]["VAT_INCLUDED"] });
        }

        [Fact]
        public void Letter_split_between_two_reads_arrives_whole()
        {
            // Only the note matters here, so no cari, project or salesman is set; the note holds
            // ş, which UTF-8 encodes in two bytes.
            clsPerakendeFatura fis = new clsPerakendeFatura { fisNo = "PF-101", depoID = 1, tarih = Tarih, aciklama1 = "kasa şişe" };
            fis.detay.Add(new clsPerakendeFatura.clsDetay { stokID = 1, miktar = 1, birimFiyat = 1 });
            // The raw request text is built up front so the test can choose the byte where the
            // write is split.
            string request = ServiceHost.Request(T.perakendeSatisFaturasi, fis);

            // The split point is the UTF-8 length of everything before the first ş plus one, so
            // the first write ends between that letter's two bytes; the stored note below must
            // still read "kasa şişe".
            Assert.StartsWith("True ", service.Send(request, Encoding.UTF8.GetByteCount(request.Substring(0, request.IndexOf('ş'))) + 1));
            Assert.Equal("kasa şişe", service.Last("doSalesInvoice")["NOTES1"]);
        }

        [Fact]
        public void AlisIrsaliye_posts_a_purchase_dispatch()
        {
            clsAlisIrsaliye fis = new clsAlisIrsaliye { cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, tarih = Tarih };
            // indType1 1 with indYuzde1 2 asks for a 2 percent discount on this line.
            fis.detay.Add(new clsAlisIrsaliye.clsDetay { stokID = 1, miktar = 5, birimFiyat = 3, birim = "ADET", indType1 = 1, indYuzde1 = 2 });
            ServiceHost.Posted r = Post(T.alisIrsaliye, fis, "doPurchDispatch");

            AssertHeader(r, "1", "SALESMANCODE");
            // The purchase dispatch holds the item line followed by its discount line, which has
            // no MASTER_CODE.
            Assert.Equal(new[] { "M.001", null }, Values(r.Lines(), "MASTER_CODE"));
            Assert.Equal("2", r.Lines()[1]["DISCOUNT_RATE"]);
        }

        [Fact]
        public void NakitTahsilat_posts_a_cash_collection_with_its_payment_line()
        {
            clsNakitTahsilat fis = new clsNakitTahsilat { cariID = 1, kasaID = 1, projeID = 1, plasiyerID = 1, tarih = Tarih, tutar = 250, aciklama = "tahsilat" };
            // A cash collection has no detail lines: it posts as one header with a nested account
            // list.
            ServiceHost.Posted r = Post(T.nakitTahsilat, fis, "doSafeDepositTrans");

            Assert.Equal(new[] { "11", "K.001", "250" }, new[] { r["TYPE"], r["SD_CODE"], r["AMOUNT"] });
            ServiceHost.Posted arp = r.Lines("ATTACHMENT_ARP").Single();
            Assert.Equal(new[] { "120.001", "250", "PRJ.001", "P.001" }, new[] { arp["ARP_CODE"], arp["CREDIT"], arp["PROJECT_CODE"], arp["SALESMAN_CODE"] });
            ServiceHost.Posted pay = arp.Lines("PAYMENT_LIST").Single();
            Assert.Equal(new[] { "10", "250", "01.12.2026" }, new[] { pay["MODULENR"], pay["TOTAL"], pay["DATE"] });
        }

        [Fact]
        public void KrediKartiTahsilat_posts_an_arap_voucher_of_type_70()
        {
            // cari 2 resolves to account code 120.002, which appears on both the voucher and its
            // line.
            clsKrediKartiTahsilat fis = new clsKrediKartiTahsilat { cariID = 2, projeID = 1, plasiyerID = 1, tarih = Tarih, tutar = 99.9 };
            ServiceHost.Posted r = Post(T.krediKartiTahsilat, fis, "doARAPVoucher");

            Assert.Equal(new[] { "70", "120.002" }, new[] { r["TYPE"], r["ARP_CODE"] });
            ServiceHost.Posted line = r.Lines().Single();
            Assert.Equal(new[] { "120.002", "99.9", "P.001" }, new[] { line["ARP_CODE"], line["CREDIT"], line["SALESMAN_CODE"] });
            // The card payment lands in the voucher line's PAYMENT_LIST with MODULENR 5,
            // PAYMENT_TYPE 4 and the full amount.
            Assert.Equal(new[] { "5", "4", "99.9" }, new[] { line.Lines("PAYMENT_LIST")[0]["MODULENR"], line.Lines("PAYMENT_LIST")[0]["PAYMENT_TYPE"], line.Lines("PAYMENT_LIST")[0]["TOTAL"] });
        }

        private static clsOnlineSiparis OnlineSiparis()
        {
            clsOnlineSiparis sip = new clsOnlineSiparis { cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, fisTarih = Tarih, islemDovizKuru = 2 };
            clsOnlineSiparis.clsDetay det = new clsOnlineSiparis.clsDetay { stokID = 2, miktar = 4, birimFiyat = 10, birim = "ADET", orderID = 77 };
            det.indirim.Add(new clsOnlineSiparis.clsIndirim { type = 2, tutar = 3 });
            sip.detay.Add(det);
            // This zero-quantity line is expected to be left out of the posted slip, as the three
            // lines checked below show.
            sip.detay.Add(new clsOnlineSiparis.clsDetay { stokID = 3, miktar = 0, birimFiyat = 10 });
            sip.genelIndirim.Add(new clsOnlineSiparis.clsIndirim { type = 1, yuzde = 5 });
            return sip;
        }

        [Fact]
        public void SiparisKontrolluSatis_posts_a_dispatch_linked_to_the_order_lines()
        {
            ServiceHost.Posted r = Post(T.siparisKontrolluSatis, OnlineSiparis(), "doSalesDispatch");

            AssertHeader(r, "8", "SALESMANCODE");
            List<ServiceHost.Posted> lines = r.Lines();
            // Three lines: item 2, its amount discount and the slip-wide 5 percent; nothing for
            // the zero-quantity detail.
            Assert.Equal(new[] { "0", "2", "2" }, Values(lines, "TYPE"));
            // ORDER_REFERENCE carries orderID 77, and EDT_PRICE is expected as 5 for a birimFiyat
            // of 10 under an islemDovizKuru of 2.
            Assert.Equal(new[] { "M.002", "4", "77", "5" }, new[] { lines[0]["MASTER_CODE"], lines[0]["QUANTITY"], lines[0]["ORDER_REFERENCE"], lines[0]["EDT_PRICE"] });
            Assert.Equal("3", lines[1]["TOTAL"]);
            Assert.Equal(new[] { "1", "5" }, new[] { lines[2]["DETAIL_LEVEL"], lines[2]["DISCOUNT_RATE"] });
        }

        [Fact]
        public void SiparisKontrolluAlis_posts_a_purchase_dispatch_linked_to_the_order_lines()
        {
            ServiceHost.Posted r = Post(T.siparisKontrolluAlis, OnlineSiparis(), "doPurchDispatch");

            AssertHeader(r, "1", "SALESMANCODE");
            // The purchase variant posts the same three lines, only the first with an item code,
            // and keeps the order link on that line.
            Assert.Equal(new[] { "M.002", null, null }, Values(r.Lines(), "MASTER_CODE"));
            Assert.Equal("77", r.Lines()[0]["ORDER_REFERENCE"]);
        }

        [Fact]
        public void AmbarFisi_posts_a_transfer_slip_between_two_warehouses()
        {
            // Transfer from depot 1 to depot 2 under project 1; a transfer takes no cari or
            // salesman.
            clsAmbarFisi fis = new clsAmbarFisi { cikisDepoID = 1, girisDepoID = 2, projeID = 1, tarih = Tarih };
            fis.detay.Add(new clsAmbarFisi.clsDetay { stokID = 1, miktar = 6, birimFiyat = 2, birim = "ADET" });
            ServiceHost.Posted r = Post(T.ambarFisi, fis, "doMaterialSlip");

            // TYPE 25 marks the transfer; depot 1 maps to division 10 and depot 2 to division 20.
            Assert.Equal(new[] { "25", "1", "10", "2", "20", "PRJ.001" },
                new[] { r["TYPE"], r["SOURCE_WH"], r["SOURCE_DIVISION_NR"], r["DEST_WH"], r["DEST_DIVISION_NR"], r["PROJECT_CODE"] });
            ServiceHost.Posted line = r.Lines().Single();
            // Material slip lines name the item in ITEM_CODE instead of MASTER_CODE and carry both
            // warehouses.
            Assert.Equal(new[] { "M.001", "6", "1", "2" }, new[] { line["ITEM_CODE"], line["QUANTITY"], line["SOURCEINDEX"], line["DESTINDEX"] });
        }

        [Theory]
        [InlineData("fireFisi", "11")]
        [InlineData("sarfFisi", "12")]
        [InlineData("devirFisi", "14")]
        public void Fire_sarf_and_devir_post_material_slips_of_their_type(string name, string slipType)
        {
            // The theory passes the request type by name, parsed to the enum, so one test body
            // covers all three.
            T type = (T)Enum.Parse(typeof(T), name);
            object fis;
            // Each type has its own document class, so the same line, 1.5 KG of item 3 at 4 in
            // depot 2, is built three times.
            if (type == T.fireFisi)
            {
                clsFireFisi f = new clsFireFisi { depoID = 2, tarih = Tarih };
                f.detay.Add(new clsFireFisi.clsDetay { stokID = 3, miktar = 1.5, birimFiyat = 4, birim = "KG" });
                fis = f;
            }
            else if (type == T.sarfFisi)
            {
                clsSarfFisi f = new clsSarfFisi { depoID = 2, tarih = Tarih };
                f.detay.Add(new clsSarfFisi.clsDetay { stokID = 3, miktar = 1.5, birimFiyat = 4, birim = "KG" });
                fis = f;
            }
            else
            {
                clsDevirFisi f = new clsDevirFisi { depoID = 2, tarih = Tarih };
                f.detay.Add(new clsDevirFisi.clsDetay { stokID = 3, miktar = 1.5, birimFiyat = 4, birim = "KG" });
                fis = f;
            }
            ServiceHost.Posted r = Post(type, fis, "doMaterialSlip");

            // Only the slip TYPE differs, 11, 12 or 14 as given in InlineData; depot 2 resolves to
            // division 20.
            Assert.Equal(new[] { slipType, "2", "20" }, new[] { r["TYPE"], r["SOURCE_WH"], r["SOURCE_DIVISION_NR"] });
            ServiceHost.Posted line = r.Lines().Single();
            Assert.Equal(new[] { "M.003", "1.5", "4", "KG" }, new[] { line["ITEM_CODE"], line["QUANTITY"], line["PRICE"], line["UNIT_CODE"] });
        }

        [Fact]
        public void KonsinyeCikisIrsaliye_posts_a_sales_dispatch_of_type_9()
        {
            clsKonsinyeCikisIrsaliye fis = new clsKonsinyeCikisIrsaliye { cariID = 1, projeID = 1, plasiyerID = 1, depoID = 1, tarih = Tarih };
            fis.detay.Add(new clsKonsinyeCikisIrsaliye.clsDetay { stokID = 2, miktar = 1, birimFiyat = 9, birim = "ADET" });
            ServiceHost.Posted r = Post(T.konsinyeCikisIrsaliye, fis, "doSalesDispatch");

            AssertHeader(r, "9", "SALESMANCODE");
            Assert.Equal("M.002", r.Lines().Single()["MASTER_CODE"]);
        }

        [Fact]
        public void TaleptenAmbarFisi_pegs_each_transfer_line_to_its_demand_line()
        {
            clsOnlineTalepFisi fis = new clsOnlineTalepFisi { cikisDepoID = 1, girisDepoID = 2, fisTarih = Tarih };
            fis.detay.Add(new clsOnlineTalepFisi.clsDetay { stokID = 1, stokKod = "M.001", miktar = 2, birim = "ADET", talepLineID = 501 });
            fis.detay.Add(new clsOnlineTalepFisi.clsDetay { stokID = 2, stokKod = "M.002", miktar = 3, birim = "ADET", talepLineID = 502 });
            ServiceHost.Posted slip = Post(T.taleptenAmbarFisi, fis, "doMaterialSlip");

            Assert.Equal(new[] { "25", "10", "20" }, new[] { slip["TYPE"], slip["SOURCE_DIVISION_NR"], slip["DEST_DIVISION_NR"] });
            List<ServiceHost.Posted> lines = slip.Lines();
            // DEMPEGGED_AMNT on each line repeats that line's quantity.
            Assert.Equal(new[] { "2", "3" }, Values(lines, "DEMPEGGED_AMNT"));
            // The pegging records are posted after the slip, so those with a REF above the slip's
            // belong to it; the query pairs each one's CHILD_REFERENCE with its DEMAND_REFERENCE
            // field, in posting order.
            List<Dictionary<string, string>> pegs = service.Rows(
                "SELECT C.VALUE AS CHILD, D.VALUE AS DEMAND FROM POSTED P JOIN POSTED_FIELDS C ON C.RECREF = P.REF AND C.NAME = 'CHILD_REFERENCE' " +
                "JOIN POSTED_FIELDS D ON D.RECREF = P.REF AND D.NAME = 'DEMAND_REFERENCE' WHERE P.OBJTYPE = 'doDemandPegging' AND P.REF > @p0 ORDER BY P.REF", slip.Ref);
            Assert.Equal(new[] { lines[0].Ref + "/501", lines[1].Ref + "/502" }, pegs.Select(p => p["CHILD"] + "/" + p["DEMAND"]));
        }

        [Fact]
        public void CariKart_posts_a_customer_card()
        {
            clsCariKart kart = new clsCariKart { cariKod = "120.900", cariName = "Yeni Cari", sehir = "İzmir", vergiNo = "123" };
            ServiceHost.Posted r = Post(T.cariKart, kart, "doAccountsRP");

            // A customer card is expected with ACCOUNT_TYPE 3, and the given code, title, city and
            // tax number copied as they are.
            Assert.Equal(new[] { "3", "120.900", "Yeni Cari", "İzmir", "123" }, new[] { r["ACCOUNT_TYPE"], r["CODE"], r["TITLE"], r["CITY"], r["TAX_ID"] });
        }

        [Fact]
        public void SevkAdresi_posts_a_shipping_address()
        {
            clsSevkAdresi adres = new clsSevkAdresi { cariCode = "120.001", sevkAdresKod = "S1", sevkAdresName = "Depo adresi", adres1 = "Cad. 1" };
            ServiceHost.Posted r = Post(T.sevkAdresi, adres, "doArpShipLic");

            Assert.Equal(new[] { "120.001", "S1", "Depo adresi", "Cad. 1" }, new[] { r["ARP_CODE"], r["CODE"], r["DESCRIPTION"], r["ADDRESS1"] });
        }

        [Theory]
        [InlineData("cekTahsilat")]
        [InlineData("senetTahsilat")]
        [InlineData("sayim")]
        public void Cek_senet_and_sayim_are_answered_without_a_post(string name)
        {
            // These types are sent with no document and must be answered as completed while the
            // posted count, compared as text, stays the same.
            T type = (T)Enum.Parse(typeof(T), name);
            string before = service.PostedCount();
            Assert.Equal(Done, service.Send(type, null));
            Assert.Equal(before, service.PostedCount());
        }

        [Fact]
        public void Line_whose_item_is_unknown_is_refused_with_the_validation_errors()
        {
            clsSiparis sip = new clsSiparis { depoID = 1, tarih = Tarih };
            sip.detay.Add(new clsSiparis.clsDetay { stokID = 1, miktar = 1 });
            sip.detay.Add(new clsSiparis.clsDetay { stokID = 999, miktar = 1 });
            string before = service.PostedCount();

            Assert.Equal("False XML Errors \n2 : TRANSACTIONS line 2: MASTER_CODE is empty\n", service.Send(T.siparis, sip));
            // Nothing is stored, because Post returns on validation errors before starting its
            // transaction.
            Assert.Equal(before, service.PostedCount());
        }

        [Fact]
        public void Retail_invoice_number_posted_twice_is_refused_with_the_store_error()
        {
            clsPerakendeFatura fis = new clsPerakendeFatura { fisNo = "PF-DUP", depoID = 1, tarih = Tarih };
            fis.detay.Add(new clsPerakendeFatura.clsDetay { stokID = 1, miktar = 1, birimFiyat = 1 });
            // The first post of PF-DUP must succeed so that the second one meets an existing
            // number.
            Assert.StartsWith("True ", service.Send(T.perakendeSatisFaturasi, fis));

            string answer = service.Send(T.perakendeSatisFaturasi, fis);
            Assert.StartsWith("False Servis İşlem Hatası: 19 : Record could not be saved\n", answer);
            Assert.Contains("UNIQUE constraint failed", answer);
        }
    }
}
