/*
 * Payment order states with fixed integer codes: 0 to 5 in sequence, then 9 for cancel.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace NetWorkPayC {
    enum QueryOrderState
    {
        Creat = 0,
        Paying = 1,
        PayFailed = 2,
        PaySuccess = 3,
        PayBacking = 4,
        PayBacked = 5,
        PayCancel = 9,
    }

}
