/*
 * Receipt verification response. Its payload is a monthly_total string inside charge_status.
 */
using System;

namespace response
{
	[Serializable]
	public class response_PaymentVerifyReceipt : response.ResponseBase 
	{
	    public	ChargeStatus charge_status;
	}

    [Serializable]
    public class ChargeStatus
    {
        public string monthly_total;
    }
}
