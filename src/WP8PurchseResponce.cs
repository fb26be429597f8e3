/*
 * Wraps a purchase code and one string. On SUCCSESS the string is kept as the receipt, otherwise
 * as the error.
 */
using UnityEngine;

public class WP8PurchseResponce {

	private WP8PurchaseCodes _code;
	private string _error;
	private string _receipt;

	public string productId;

	public WP8PurchseResponce(WP8PurchaseCodes c,string val) {
		_code = c;
		// _code has to be set before this check, because IsSuccses reads it.
		if(IsSuccses) {
			_receipt = val;
		} else {
			_error = val;
		}

	}


	public bool IsSuccses {
		get {
			if(_code == WP8PurchaseCodes.SUCCSESS) return true;
			return false;
		}
	}


	public string receipt {
		get {
			return _receipt;
		}
	}


	public string error {
		get {
			return _error;
		}
	}
}
