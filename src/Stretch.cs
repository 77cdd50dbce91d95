/*
 * Maps a progress value onto a sprite's width and this transform's local x, and returns a
 * world-scaled distance for revealing text; DoReset, run from Start, restores minimum width and
 * origin.
 */
using UnityEngine;

public class Stretch : MonoBehaviour {

	//部件所允许的最大刻度尺寸,比如对于血条或经验条而言,Bkg这个部分是从满血直到死亡的这段刻度尺.
	public int BkgMaxWidth;
	public int BkgMinWidth;
	//有些时候你不一定是想要缩放图,而是想要移动这个图,但是移动的过程中却还想要看着像是处于缩放过程一样,比如你的头衔条或称号条,在变化时,可能只移动.
	//感觉上像是这个图越来越长,但是实际上只移动.由于是移动所以这里是常量.
	public int MoveDistance;
	//当头衔容不下文字时,为了不让文字在显示时溢出,这些文字要先等待这个宽度的容器充分变大到能容得下这些文字时,才推出来显示,这个值代表'消息推出来的触发长度',应该逐渐从0变到MoveDistance.
	public int PushHappenDistance;
	public UISprite SpriteBkg;
	public EMode Mode;
	
	private Vector3 m_TmpLocalPos;
	public enum EMode
	{
		FromLeftToRight,
		FromRightToLeft,
	}
	
	private static Vector3 ms_Vec3Origin = new Vector3(0, 0, 0);
	
	// Use this for initialization
	void Start () {
		m_TmpLocalPos = new Vector3(ms_Vec3Origin.x, ms_Vec3Origin.y, ms_Vec3Origin.z);
		DoReset();
	}
		
	//设定缩放到多大宽度,设定移动到多少位置,要返回数值.
	public float SetProgressAndReturnMoveDist(float fProgress)
	{
		//缩放
		SpriteBkg.width = (int)(((float)(BkgMaxWidth-BkgMinWidth))*fProgress+BkgMinWidth);
		
		//移动
		float fMoveDist;
		// Example: min 20, max 120, progress 0.25 gives width 45; with MoveDistance 100 the offset
		// is 25 left-to-right, 75 right-to-left.
		if (Mode==EMode.FromLeftToRight)
		{
			fMoveDist = ((float)MoveDistance) * fProgress;
		}
		else
		{
			fMoveDist = ((float)MoveDistance) - ((float)MoveDistance) * fProgress;
		}
		
		//局部坐标
		m_TmpLocalPos.x = ms_Vec3Origin.x+fMoveDist;
		//真正移动
		transform.localPosition = m_TmpLocalPos;
		
		//返回
		if (Mode==EMode.FromLeftToRight)
		{
			// With PushHappenDistance 30, offset 75 returns 45 times world x scale; offsets under
			// 30 return 0.
			if (fMoveDist<PushHappenDistance)
			{
				//现在还没有要触发的情况
				return 0.0f;
			}
			else
			{
				//现在是要触发的情况.那么要乘上缩放值,得到真正触发距离.
				return (fMoveDist - PushHappenDistance) * transform.lossyScale.x;
			}
		}
		else
		{
			// Offset 75 returns 25 scaled; below PushHappenDistance the result holds at
			// MoveDistance minus PushHappenDistance.
			if (fMoveDist<PushHappenDistance)
			{
				return (MoveDistance - PushHappenDistance) * transform.lossyScale.x;
			}
			else
			{
				return (MoveDistance - fMoveDist) * transform.lossyScale.x;
			}
		}
		
	}

	public void DoReset()
	{
		SpriteBkg.width = BkgMinWidth;
		transform.localPosition = ms_Vec3Origin;
	}
}
