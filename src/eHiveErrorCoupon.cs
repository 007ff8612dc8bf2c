// HIVE coupon result codes; each value is its code.
public enum eHiveErrorCoupon : int
{
	Success = 100,	// a guess: the error codes start at 200
	_200 = 200,
	_201 = 201,
	_202 = 202,
	_203 = 203,
	_204 = 204,
	_300 = 300,
	_301 = 301,
	_302 = 302,
	_303 = 303,
	_304 = 304,
	_305 = 305,
	_307 = 307,
	_308 = 308,
	_309 = 309,
	_310 = 310,
	_400 = 400,
	_401 = 401,
	_500 = 500,
	_501 = 501,
}
