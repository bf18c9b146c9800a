// Row of the AUDIO sheet (SheetAUDIO in SheetAudio.cs): a sound's ID, Resources path under Audio/, volume, loop and repeat rate (-1: none).

namespace DBTypes
{
	public class AUDIO
	{
		public string ID;
		public string path;
		public float volume;
		public bool loop;
		public float RepeatRate;
		public AUDIO()  {}
		public AUDIO(string ID,string path,float volume,bool loop,float RepeatRate) 
		{
			this.ID=ID;
			this.path=path;
			this.volume=volume;
			this.loop=loop;
			this.RepeatRate=RepeatRate;
		}
	}
}
