/// <summary>
/// 일반적인 소프트웨어 버전 표현방식 : Major.Minor.Patch (MajorVersion.MinorVersion.PatchVersion)
/// menu 기능이나 새로운 기능 추가시 Major Version을 변경함 (1.0.0)
/// 기존에 제공되고 있는 기능을 추가 수정시 Minor Version 를 변경함 (1.1.0)
/// 오류나 버그에 대한 처리 시 Patch Version를 변경함 (1.0.1)
/// 최초의 어플리케이션을 제공하는 상황이면 0.0.0 버전에서 시작하기를 권한다.
/// </summary>
public static class BundleVersion {
	/// <summary>
	/// aos & ios 일치
	/// </summary>
	public static string bundleid = "com.dorteria.GrowTower";
	/// <summary>
	/// bundle version update
	/// aos & ios 일치
	/// 버전은 스토어 req. 로 x.x.xx만 가능!!!
	/// ex)1.1.11
	/// </summary>
	public static string bundleversion = "1.3.30";
}
