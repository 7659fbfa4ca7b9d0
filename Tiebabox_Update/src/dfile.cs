namespace Tiebabox_Update
{
	/// <summary>
	/// 更新列表中的一项：type 0 为目录，1 为文件。uploadname 一律存为 "\\目录\\文件" 的形式，
	/// 本地与服务器两份列表以及保留列表都按这个形式比较。
	/// </summary>
	public class dfile
	{
		public int type;

		public string fullname;

		public string uploadname;

		public string md5;

		public string dl;

		public dfile(int type, string fullname, string uploadname, string md5, string dl = "")
		{
			this.type = type;
			this.fullname = fullname;
			this.uploadname = uploadname.Replace('/', '\\');
			this.md5 = md5;
			this.dl = dl;
		}
	}
}
