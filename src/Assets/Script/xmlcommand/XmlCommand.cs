/*
 * Builds JSON POST requests for a set of server endpoints and hands each one to a queue object,
 * with one static method per endpoint. Each request method picks a URL, which is usually
 * GlobalData.PostServer plus a fixed /api path. It fills a fresh JsonData from GetJsonData with
 * its arguments and serializes it with ToJson. It then stores the caller's WebRequestDownloadItem
 * in the static webRequest field and passes the URL, body and a string tag to that item's AddList.
 * Sending and response handling happen inside WebRequestDownloadItem, not here: these methods only
 * enqueue. No call order is required between methods, because each one builds its body from
 * scratch.
 */
using UnityEngine;
using LitJson;

	/// <summary>
	/// All members are static and no instance state exists, so callers use the class name directly;
	/// every request method has the same shape, differing only in URL, the keys written and the
	/// tag.
	/// </summary>
	public class XmlCommand
	{
		

		public static string URL;
		/// <summary>
		/// Each request method overwrites this just before its AddList call, so it refers to the
		/// item passed to the most recent call that got that far. A call that throws while building
		/// its body leaves the previous reference in place.
		/// </summary>
		public static WebRequestDownloadItem webRequest;
		public static WWWForm form=null;
	    /// <summary>
	    /// GetAccounts
	    /// </summary>
	    public static void GetAccounts(WebRequestDownloadItem webrequest) {
			 // The account and login calls, GetAccounts, WeiXinLogin, TokenLogin, Login and
			 // GetUnLoginSmsCode, stamp the body with GlobalData.Version, Comefrom and Platform.
			 // The other endpoints send only their own parameters.
			 string urlform = GlobalData.PostServer+"/api/Account/GetAccounts"; 
	            JsonData jds = GetJsonData();

			jds["version"]=GlobalData.Version;
			jds["comefrom"]=GlobalData.Comefrom;
			jds["platform"]=GlobalData.Platform;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            // The last argument is a tag equal to the method name. The enum arguments,
	            // LoadFileType.String and PostType.Json, are the same in every request method in
	            // this class.
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetAccounts"); 
		}

	/// <summary>
	/// WeiXin Login
	/// </summary>
		public static void WeiXinLogin(string code,WebRequestDownloadItem webrequest) {
			string urlform =  GlobalData.PostServer+"/api/WeiXin/Login";
	            JsonData jds = GetJsonData();
	            // The code string is written as given, with no null or empty check, so an empty
	            // code reaches the server as an empty JSON string.
	            jds["code"] = code;
			jds["version"]=GlobalData.Version;
			jds["comefrom"]=GlobalData.Comefrom;
			jds["platform"]=GlobalData.Platform;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "WeiXinLogin"); 
		}
	/// <summary>
	/// Bind Users
	/// </summary>
		public static void BindUsers(WebRequestDownloadItem webrequest)
		{
			string urlform =  GlobalData.PostServer+"/api/WeiXin/BindUsers";
			// No keys are set before serializing, so the body is whatever LitJson produces for a
			// JsonData that was never assigned. GetUserInfo, GetNotice, GetSetting and the other
			// parameterless list calls use the same pattern.
			string b=GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String,urlform,b,PostType.Json,"BindUsers");
		}
	/// <summary>
	/// Token Login
	/// </summary>
	public static void TokenLogin(int Uid,string Token,WebRequestDownloadItem webrequest) {
			 string urlform = GlobalData.PostServer+"/api/Account/TokenLogin"; 
	            JsonData jds = GetJsonData();
			// Uid is stored as a JSON number and Token as a string, alongside the version fields,
			// so the server receives both credentials and the client build details in one object.
			jds["Uid"]=Uid;
			jds["Token"]=Token;
			jds["version"]=GlobalData.Version;
			jds["comefrom"]=GlobalData.Comefrom;
			jds["platform"]=GlobalData.Platform;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "TokenLogin"); 
		}
		/// <summary>
		/// Bind
		/// </summary>
		public static void Bind(string code, string comefrom,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/WeiXin/Bind";
	            JsonData jds = GetJsonData();
	            jds["code"] = code;
			// Unlike the login calls, this one writes the caller-supplied comefrom instead of
			// GlobalData.Comefrom, and it omits version and platform altogether.
			jds["comefrom"]=comefrom;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "Bind"); 
		}
	/// <summary>
	/// UpdateUserName
	/// </summary>
	public static void UpdateUserName(string NickName,WebRequestDownloadItem webrequest) {
	            string urlform = GlobalData.PostServer+"/api/Account/UpdateUserName";
			  JsonData jds = GetJsonData();
			// Only NickName is sent; length or character limits are not checked here, so any check
			// happens elsewhere.
			jds["NickName"]=NickName;
			string b = jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UpdateUserName");
		}
	/// <summary>
	/// PunchClock
	/// </summary>
	public static void PunchClock(int ZuId, WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/PunchClock"; 
	            JsonData jds = GetJsonData();
	            // ZuId is sent as an int; PunchClock, FinishWords, GetZuWordInfo and GetZuWorks
	            // all use the same key name.
	            jds["ZuId"] = ZuId;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "PunchClock"); 
		}
	/// <summary>
	/// Login
	/// </summary>
		public static void Login(string passport, string password,WebRequestDownloadItem webrequest) {
			 string urlform = GlobalData.PostServer+"/api/Account/Login"; 
	            JsonData jds = GetJsonData();
			// passport and password go into the JSON body as given, next to the three version
			// fields, and the tag "Login" identifies the queued item.
			jds["passport"]=passport;
			jds["password"]=password;
			jds["version"]=GlobalData.Version;
			jds["comefrom"]=GlobalData.Comefrom;
			jds["platform"]=GlobalData.Platform;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "Login"); 
		}
	/// <summary>
	/// UpdatePassword
	/// </summary>
	public static void UpdatePassword(string Code, string Tel, string Password,WebRequestDownloadItem webrequest)
	{
		string urlform = GlobalData.PostServer+"/api/Account/UpdatePassword"; 
			JsonData jds = GetJsonData();
		// This is the code-verified variant that posts Code, Tel and Password to UpdatePassword.
		// UpdatePwd further down posts OldPassword and NewPassword to a different endpoint,
		// ChangePassword.
		jds["Code"] = Code;
		jds["Tel"] = Tel;
		jds["Password"] = Password;
		string b = jds.ToJson();
		webRequest = webrequest;
		webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UpdatePassword");
	}
	/// <summary>
	/// GetUnLoginSmsCode
	/// </summary>
	public static void GetUnLoginSmsCode(string Tel,int SmsType,WebRequestDownloadItem webrequest) {
			 string urlform = GlobalData.PostServer+"/api/Account/GetUnLoginSmsCode"; 
			 JsonData jds = GetJsonData();	
				// This sends version, comefrom and platform with Tel and SmsType, whereas
				// GetSmsCode sends only Tel and SmsType to a separate GetSmsCode endpoint. Pick
				// the one that matches the endpoint you need.
				jds["Tel"]=Tel;
				jds["SmsType"]=SmsType;
				jds["version"]=GlobalData.Version;
				jds["comefrom"]=GlobalData.Comefrom;
				jds["platform"]=GlobalData.Platform;
	             string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform,b , PostType.Json, "GetUnLoginSmsCode"); 
		}
	/// <summary>
	/// GetUserInfo
	/// </summary>
	public static void GetUserInfo(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Account/GetUserInfo"; 
			            
	             // An empty JsonData is serialized directly without a local variable, since there
	             // is nothing to add.
	             string b = GetJsonData().ToJson();

	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserInfo"); 
		}
	/// <summary>
	/// 线上支付状态查询
	/// </summary>
	/// <param name="pid">订单号</param>
	public static void QrCodePayStatus(string pid,WebRequestDownloadItem webrequest) {
			 // This address is fixed and does not use GlobalData.PostServer. Changing PostServer
			 // leaves QrCodePayStatus, ZFBAppPay and WXAppPay pointing at the same payment host.
			 string urlform = "https://pay.paygate.example/Alipay/QrCodePayStatus"; 
	            JsonData jds = GetJsonData();
	            // pid is written under the lowercase key "pid", the same key the two app-pay calls
	            // use.
	            jds["pid"] = pid;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "QrCodePayStatus"); 
		}
	/// <summary>
	/// GetNotice
	/// </summary>
	public static void GetNotice(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetNotice"; 
			            
	             string b = GetJsonData().ToJson();

	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetNotice"); 
		}
	/// <summary>
	/// ZFBAppPay
	/// </summary>
	public static void ZFBAppPay(string pid, WebRequestDownloadItem webrequest) {
	            // This shares the payment host with QrCodePayStatus, and its body is just the pid.
	            string urlform = "https://pay.paygate.example/Alipay/AppPay";
	            JsonData jds = GetJsonData();
	            jds["pid"] = pid;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "ZFBAppPay");
		}
	/// <summary>
	/// WXAppPay
	/// </summary>
	public static void WXAppPay(string pid, WebRequestDownloadItem webrequest) {
	            // This differs from ZFBAppPay only in the path segment before /AppPay and in the
	            // tag. The body shape, a single pid, is the same.
	            string urlform = "https://pay.paygate.example/WeChatPay/AppPay";
	            JsonData jds = GetJsonData();
	            jds["pid"] = pid;
	            string b = jds.ToJson();
	            webRequest = webrequest;
	            webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "WXAppPay");
		}
	public static void MyJiangZhang(WebRequestDownloadItem webrequest) {
			// The remaining methods follow the same pattern without summary comments: a PostServer
			// path under Home, Review, Works, Friends, Story or Account, then keys, then enqueue.
			string urlform = GlobalData.PostServer+"/api/Home/MyJiangZhang";

			string b = GetJsonData().ToJson();

			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "MyJiangZhang");
		}

		public static void GetUserJiangZhang(string UserId, WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetUserJiangZhang";

			JsonData jds = GetJsonData();
			// int.Parse turns the string id into a JSON number. For example, "42" is sent as 42. A
			// null, non-numeric or out-of-range string throws before webRequest is assigned, so
			// nothing is queued. The same conversion appears wherever a UserId string is taken.
			jds["UserId"]=int.Parse(UserId);

			string b = jds.ToJson();

			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserJiangZhang");
		}
		public static void GetSetting(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetSetting";

			// This reads the settings that UpdateSetting writes; the request carries no keys.
			string b = GetJsonData().ToJson();

			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetSetting");
		}

		public static void LearnWords(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/LearnWords";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "LearnWords");
		}
		public static void WordList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/WordList";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "WordList");
		}
		public static void FinishWords(int ZuId, int TeachTime,int Train,int RightRate,int Power,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/FinishWords";
			JsonData jds = GetJsonData();
			// The five values are sent as JSON ints exactly as passed. RightRate and Power are not
			// range-checked here, so a caller passing 150 or -1 sends that number.
			jds["ZuId"]=ZuId;
			jds["TeachTime"]=TeachTime;
			jds["Train"]=Train;
			jds["RightRate"]=RightRate;
			jds["Power"]=Power;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "FinishWords");
		}
		public static void GetZuiJingWordList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetZuiJingWordList";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetZuiJingWordList");
		}
		public static void GetZuWordInfo(int ZuId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetZuWordInfo";
			JsonData jds = GetJsonData();
			jds["ZuId"] = ZuId;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetZuWordInfo");
		}
		public static void GetLeYuanList(int sclass,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetLeYuanList";
			JsonData jds = GetJsonData();
			jds["sclass"] = sclass;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetLeYuanList");
		}

		public static void GetTangshiWordList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetTangshiWordList";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetTangshiWordList");
		}
		public static void GetUnitList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/GetUnitList";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUnitList");
		}
		public static void CompleteReview(int Id,float YTime,int Score,string CuoZi,string CuoZiId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/CompleteReview";
			JsonData jds = GetJsonData();
			jds["Id"] = Id;
			// YTime is a float; LitJson's JsonData accepts it through its double conversion, so it
			// is sent as a JSON double such as 12.5.
			jds["YTime"] = YTime;
			jds["Score"] = Score;
			jds["CuoZi"] = CuoZi;
			// CuoZi and CuoZiId are opaque strings passed through unchanged. RemoveCuoZi later
			// takes a CuoZiId string in the same form.
			jds["CuoZiId"]=CuoZiId;
			string b = jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "CompleteReview");
		}
		public static void GetMyCuoZi(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/GetMyCuoZi";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetMyCuoZi");		
		}
		public static void RemoveCuoZi(string CuoZiId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/RemoveCuoZi";
			JsonData jds = GetJsonData();
			jds["CuoZiId"] =CuoZiId;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "RemoveCuoZi");		
		}
		/// <summary>
		/// OldPassword is optional and comes after webrequest. When it is omitted, the key is still
		/// sent with an empty string value, not left out.
		/// </summary>
		public static void UpdatePwd(string NewPassword,WebRequestDownloadItem webrequest,string OldPassword=""){
			string urlform = GlobalData.PostServer+"/api/Account/ChangePassword";
			JsonData jds=GetJsonData();
			jds["OldPassword"]=OldPassword;
			jds["NewPassword"]=NewPassword;
			string b=jds.ToJson();
			webRequest=webrequest;
			// The tag "UpdatePwd" does not match the endpoint name ChangePassword, so code that
			// looks for this request must use the method name, not the path.
			webRequest.AddList(LoadFileType.String,urlform,b,PostType.Json,"UpdatePwd");
		}

		public static void UpdateSetting(int DayGroup,int Model,int TimeManage,bool PinDu,bool PinYin,bool DianDu,int DaoDu,bool FuXi,bool YingYue,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/UpdateSetting";
			JsonData jds = GetJsonData();
			jds["DayGroup"]=DayGroup;
			jds["Model"]=Model;
			jds["TimeManage"]=TimeManage;
			// The bool parameters become JSON true or false, while DayGroup, Model, TimeManage and
			// DaoDu stay ints. All nine keys are always sent together, so a caller changing one
			// setting must supply the current values of the rest.
			jds["PinDu"]=PinDu;
			jds["PinYin"]=PinYin;
			jds["DianDu"]=DianDu;
			jds["DaoDu"]=DaoDu;
			jds["FuXi"] = FuXi;
			jds["YingYue"] = YingYue;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UpdateSetting");
		}
		public static void UpdateTiaoZi(int WordId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/UpdateTiaoZi";
			JsonData jds = GetJsonData();
			// WordId is the only key, and it is sent as an int.
			jds["WordId"]=WordId; 
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UpdateTiaoZi");
		}
		public static void GetMyWorks(int pageindex, int Type,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetMyWorks";
			JsonData jds = GetJsonData();
			// pageindex is passed through with no bounds check. The paged calls here, GetMyWorks,
			// GetAllWorks, GetNewLingDu, AllDongTai, MyFriends, MyFans and the message lists,
			// leave its base and range to the server.
			jds["pageindex"] = pageindex;
			jds["Type"] = Type;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetMyWorks");
		}
		public static void GetUserAllWorks(int pageindex, int Type,string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetUserAllWorks";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			jds["Type"] = Type;
			// Type and pageindex are ints, while UserId arrives as a string and is parsed. A bad
			// UserId throws here, after the two earlier keys were set but before anything is
			// queued.
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserAllWorks");
		}
		public static void GetNewLingDu(int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetNewLingDu";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetNewLingDu");
		}
		public static void GetAllWorks(int pageindex, int Type,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetAllWorks";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			jds["Type"] = Type;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetAllWorks");
		}
		public static void AllDongTai(int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/AllDongTai";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "AllDongTai");
		}
		public static void GetUserAllFlowers(int pageindex, string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetUserAllFlowers";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			// This is the same parse-then-enqueue shape as GetUserAllWorks, but without a Type
			// key.
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserAllFlowers");
		}
		public static void GetUserMessage(int pageindex, string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/GetUserMessage";
			JsonData jds = GetJsonData();
			// This posts to Friends/GetUserMessage. A similarly shaped call below posts to
			// Works/GetUserMessage, so the controller segment is what tells them apart.
			jds["UserId"] = int.Parse(UserId);
			jds["pageindex"] = pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserMessage");
		}
		public static void GetMyWorkAllMessage(int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetMyWorkAllMessage";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetMyWorkAllMessage");
		}
		public static void GetUserWorkAllMessage(int pageindex, string UserId,WebRequestDownloadItem webrequest) {
			// The endpoint here ends in GetUserMessage under Works, but the tag is
			// "GetUserWorkAllMessage". Keep the tag if changing the path, because the tag, not the
			// URL, names this request.
			string urlform = GlobalData.PostServer+"/api/Works/GetUserMessage";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserWorkAllMessage");
		}
		public static void DeleteMessage(int lid,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/DeleteMessage";
			JsonData jds = GetJsonData();
			// lid is the only key. DeleteWorkMessage below uses ZId instead, so message and
			// work-message deletions take different identifiers.
			jds["lid"] = lid;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "DeleteMessage");
		}
		public static void GetWorkUserInfo(string UserId,WebRequestDownloadItem webrequest,int ZId=0,int SId=0) {
			string urlform = GlobalData.PostServer+"/api/Works/GetWorkUserInfo";
			JsonData jds = GetJsonData();
			// ZId and SId default to 0 and are always written, so omitting them sends explicit
			// zeros rather than leaving the keys out.
			jds["ZId"] = ZId;
			jds["SId"] = SId;
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetWorkUserInfo");
		}
		public static void GetWeixinZan(int zuopinid,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/WeiXin/GetWeixinZan";
			JsonData jds = GetJsonData();
			// Keys are written exactly as spelled, so "zuopinid" here and "ZuoPinId" in
			// SendFlowers are different JSON keys. Keep each spelling as it is when editing.
			jds["zuopinid"] = zuopinid;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetWeixinZan");
		}
		public static void GetWorkAllFlowers(int ZId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetWorkAllFlowers";
			JsonData jds = GetJsonData();
			// The body holds only ZId, the same key used by GetWorkAllFlowers, DeleteWorkMessage
			// and SendWorkMessage.
			jds["ZId"] = ZId;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetWorkAllFlowers");
		}
		public static void DeleteWorkMessage(int ZId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/DeleteWorkMessage";
			JsonData jds = GetJsonData();
			jds["ZId"] = ZId;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "DeleteWorkMessage");
		}
		public static void GetZuWorks(int pageindex, int ZuId,int Type,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetZuWorks";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			jds["ZuId"] = ZuId;
			// ZuId narrows the listing, pageindex pages it and Type is sent as given, all as JSON
			// ints.
			jds["Type"]=Type;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetZuWorks");
		}
		public static void SendWorkMessage(int ZId, string Message,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/SendWorkMessage";
			JsonData jds = GetJsonData();
			jds["ZId"] = ZId;
			// Message is sent as given, so an empty string is posted as an empty message.
			jds["Message"] = Message;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "SendWorkMessage");
		}
		public static void FollowUser(string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/FollowUser";
			JsonData jds = GetJsonData();
			// FollowUser and UnFollowUser build identical bodies from one parsed UserId; only the
			// endpoint and tag differ.
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "FollowUser");
		}
		public static void UnFollowUser(string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/UnFollowUser";
			JsonData jds = GetJsonData();
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UnFollowUser");
		}
		public static void SendFlowers(int ZuoPinId, int Stars,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/SendFlowers";
			JsonData jds = GetJsonData();
			jds["ZuoPinId"] = ZuoPinId;
			// Stars is sent as an int without clamping, so a value such as 0 or 10 reaches the
			// server as is.
			jds["Stars"] = Stars;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "SendFlowers");
		}
		public static void DongTai(string UserId,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/DongTai";
			JsonData jds = GetJsonData();
			// DongTai takes one user's id, whereas AllDongTai takes only a page and
			// MyFriendsDongTai takes nothing.
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "DongTai");
		}
		public static void GetUserWorks(string UserId, int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Works/GetUserWorks";
			JsonData jds = GetJsonData();
			jds["pageindex"] = pageindex;
			// The argument order here is UserId then pageindex, the reverse of GetUserAllFlowers.
			// Positional callers must match each signature.
			jds["UserId"] = int.Parse(UserId);
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetUserWorks");
		}
		public static void SendMessage(string UserId, string Message,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/SendMessage";
			JsonData jds = GetJsonData();
			// The parse happens before Message is set, so an unparsable UserId throws even when
			// Message is valid.
			jds["UserId"] = int.Parse(UserId);
			jds["Message"] = Message;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "SendMessage");
		}
		public static void GetStoryList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Story/GetStoryList";
			// The story list needs no parameters and is enqueued with an empty body.
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetStoryList");		
		}
		
		public static void GetRankingList(int Id,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/GetRankingList";
			JsonData jds = GetJsonData();
			// Id is sent as an int. GetMyHistory takes an Id in the same way and posts to the same
			// Review controller.
			jds["Id"] = Id;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetRankingList");
		}
		public static void GetHistoryWordList(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Home/GetHistoryWordList";
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetHistoryWordList");
		}
		public static void UpdateUserInfo(string Birthday,string Province,string City,string Area,string NickName,string Sex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Account/UpdateUserInfo";
			JsonData jds = GetJsonData();
			// All six fields are strings passed through unchanged, including Birthday and Sex. No
			// date formatting or value mapping happens here, so callers supply the exact text the
			// server expects.
			jds["Birthday"] = Birthday;
			jds["Province"] = Province;
			jds["City"] = City;
			jds["Area"] = Area;
			jds["NickName"] = NickName;
			jds["Sex"] = Sex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "UpdateUserInfo");
		}
		public static void MyFriends(int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/MyFriends";
			JsonData jds = GetJsonData();
			// pageindex is the only key, as in MyFans.
			jds["pageindex"]=pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "MyFriends");
		}
		public static void MyFriendsDongTai(WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/MyFriendsDongTai";
			// This takes no page argument, unlike MyFriends, so the body is empty.
			string b = GetJsonData().ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "MyFriendsDongTai");
		}
		public static void MyFans(int pageindex,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Friends/MyFans";
			JsonData jds = GetJsonData();
			jds["pageindex"]=pageindex;
			string b=jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "MyFans");
	}
	public static void GetMyHistory(int Id,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Review/GetMyHistory";
			JsonData jds = GetJsonData();
			// Id is the only key here, and it is sent as an int.
			jds["Id"]=Id;
			string b = jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetMyHistory");
	}
	public static void GetSmsCode(string Tel,int SmsType,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Account/GetSmsCode"; 
			JsonData jds = GetJsonData();	
				// Only Tel and SmsType are sent, without the version fields that GetUnLoginSmsCode
				// adds.
				jds["Tel"]=Tel;
				jds["SmsType"]=SmsType;

			string b = jds.ToJson();
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "GetSmsCode"); 
		}
	public static void RelieveTel(string Code,string Tel,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Account/RelieveTel";
			JsonData jds = GetJsonData();
			// RelieveTel and BindTel send the same Code and Tel body; only the endpoint and tag
			// select the operation.
			jds["Code"] = Code;
			jds["Tel"] = Tel;
			string b = jds.ToJson();
			
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "RelieveTel"); 
		}
	/// <summary>
	/// 绑定电话号码
	/// </summary>
		public static void BindTel(string Code,string Tel,WebRequestDownloadItem webrequest) {
			string urlform = GlobalData.PostServer+"/api/Account/BindTel";
			JsonData jds = GetJsonData();
			// Code and Tel are sent unchanged, with no format check on the phone number here.
			jds["Code"] = Code;
			jds["Tel"] = Tel;
			string b = jds.ToJson();
			
			webRequest = webrequest;
			webRequest.AddList(LoadFileType.String, urlform, b, PostType.Json, "BindTel"); 
		}
		/// <summary>
		/// This returns a new JsonData on each call, so request bodies never share keys. Assigning
		/// through the string indexer turns the instance into a JSON object, which is the form
		/// every method here relies on before calling ToJson.
		/// </summary>
		public static JsonData GetJsonData()
		{
			return new JsonData();
		}

	}
