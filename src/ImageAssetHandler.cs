/// <summary>
/// Resources paths of the images made in several qualities.
/// </summary>
public static class ImageAssetHandler
{
	private const string IMAGES_FOLDER = "Images/";

	/// <summary>
	/// The image in the device profile's folder, e.g. "Images/High/2area_01".
	/// </summary>
	public static string getImagePath(string imageName)
	{
		AssetSettings settings = AssetSettings.deviceProfile();
		AssetSettings.AssetProfile profile = settings != null ? settings.getAssetProfile() : null;
		return profile != null ? IMAGES_FOLDER + profile.ProfileName + "/" + imageName : IMAGES_FOLDER + imageName;
	}
}
