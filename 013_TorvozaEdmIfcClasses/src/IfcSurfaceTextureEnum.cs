namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// IFC2x3 enumeration; members are named as the server returns the enum text.
	/// </summary>
	public enum IfcSurfaceTextureEnum
	{
		BUMP,
		OPACITY,
		REFLECTION,
		SELFILLUMINATION,
		SHININESS,
		SPECULAR,
		TEXTURE,
		TRANSPARENCYMAP,
		NOTDEFINED
	}
}
