/*
 * Holds three values, itemcode, type and code, whose properties store and return them with no
 * checks or notifications.
 */
using AdminLogoObjectService.General;

namespace AdminLogoObjectService.Siniflar
{
    public class clsSeriLotKart : BaseClass
    {
        string _itemcode;       
        public string itemcode { get => _itemcode; set => _itemcode = value; }

        short _type;
        public short type { get => _type; set => _type = value; }

        string _code;
        public string code { get => _code; set => _code = value; }
    }
}
