/// <summary>
/// iOS signing and sign-in values for one provisioning type; JenkinsParam keeps one per
/// eIosProvisionType.
/// </summary>
public class IOS_PROVISION_INFO
{
	//제공방식
	public eIosProvisionType ios_provision_type;
	
	//BundleId
	public string bundle_id;
	
	//code_sign_ideltity
	public string code_sign_ideltity;
	
	//provisioning_profile_uuid
	public string provisioning_profile_uuid;
	
	//googleplus_client_id
	public string googleplus_client_id;

	// googleplus 계정 인증 체계 추가에 따른 URL Scheme가 필요한 만큼, 
	// 이에 대한 값. 이 값은 google에서 위의
	// GoogleplusClientID와 함께 지급되는 GoogleService-Info.plist를 파싱해서 구함.
	public string google_service_info_reversed_client_id;
}
