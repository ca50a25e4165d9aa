/*
 * Defines serializable request and response payloads for app-menu actions: menu init, changing the
 * user name, support init, which returns friend_code, and transfer init, which returns
 * transfer_code. Only the name-change request carries a field.
 */
using System;
using DrariLia;

[Serializable]
public class RequestData_AppMenuInit : RequestData_Base
{
	public RequestData_AppMenuInit(){
	}
}

[Serializable]
public class ResponseData_AppMenuInit : ResponseData_Base
{
}

[Serializable]
public class RequestData_AppMenuChangeUserName : RequestData_Base
{
	public string user_name;
	public RequestData_AppMenuChangeUserName(){
	}
}

[Serializable]
public class ResponseData_AppMenuChangeUserName : ResponseData_Base
{
	public string user_name;
}

[Serializable]
public class RequestData_AppMenuSupportInit : RequestData_Base
{
	public RequestData_AppMenuSupportInit(){
	}
}

[Serializable]
public class ResponseData_AppMenuSupportInit : ResponseData_Base
{
	public string friend_code;
}

[Serializable]
public class RequestData_AppMenuTransferInit : RequestData_Base
{
	public RequestData_AppMenuTransferInit(){
	}
}
[Serializable]
public class ResponseData_AppMenuTransferInit : ResponseData_Base
{
	public string transfer_code;
}
