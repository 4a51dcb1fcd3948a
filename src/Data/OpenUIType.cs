/*
 * Identifies which screen to open. None = -1 means no screen, and the other values step by ten
 * from 10 to 80, leaving gaps between them.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum OpenUIType
    {
        [DisplayName("無")] None = -1,

        [DisplayName("狀態介面")] UIStaus = 10,
        [DisplayName("鍛造介面")] UIForge = 20,
        [DisplayName("煉藥介面")] UIRefining = 30,
        [DisplayName("選課介面")] UIElective = 40,
        [DisplayName("商店介面")] UIShop = 50,
        [DisplayName("傳書介面")] UICommission = 60,
        [DisplayName("閱讀介面")] UIReading = 70,
        [DisplayName("當鋪介面")] UIPawnshop = 80,
    }
}
