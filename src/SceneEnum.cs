/// <summary>
/// Scene phases as a class-based enumeration: shared static instances, each with an integer id. The
/// fade-in steps use 1000 to 1030 and Playing uses 5000. Is compares ids, so any instance built
/// with an equal id also matches.
/// </summary>
public class SceneEnum
{
	private int id;
	public static readonly SceneEnum None = new SceneEnum(-1);
	public static readonly SceneEnum WaitFadingIn = new SceneEnum(1000);
	public static readonly SceneEnum StartFadingIn = new SceneEnum(1010);
	public static readonly SceneEnum FadingIn = new SceneEnum(1020);
	public static readonly SceneEnum EndFadingIn = new SceneEnum(1030);
	public static readonly SceneEnum Playing = new SceneEnum(5000);

	public SceneEnum(int i) {
		id = i;
	} 

	/// <summary>
	/// 同じ列挙であるかどうか判定する
	/// ex)Playing.Is(SceneEnum.Playing) == Trun
	/// </summary>
	public virtual bool Is(SceneEnum target) {
		return id == target.id;
	} 
	
	public int Id {
		get { return id; }
	} 
}
