// Stand-in for TwainLib, the scanner (TWAIN) library: a scanner is a device, so its one source
// "scans" the image file named by the environment variable TWAIN_IMAGE. Unset, there is no
// source and acquiring does nothing.
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TwainLib
{
	public enum TwainCommand
	{
		Not = -1,
		Null = 0,
		TransferReady = 1,
		CloseRequest = 2,
		CloseOk = 3,
		DeviceEvent = 4
	}

	public class Twain
	{
		string source;
		bool acquiring;

		public static int ScreenBitDepth { get { return Screen.PrimaryScreen.BitsPerPixel; } }

		public void Init(IntPtr a_hwnd) { }

		public void Select() { source = Environment.GetEnvironmentVariable("TWAIN_IMAGE"); }

		public bool IsSourceSelected { get { return !string.IsNullOrEmpty(source); } }

		public void Acquire() { acquiring = IsSourceSelected; }

		// after Acquire, the next message passed in comes back as TransferReady
		public TwainCommand PassMessage(ref Message m)
		{
			if (!acquiring) return TwainCommand.Not;
			acquiring = false;
			return TwainCommand.TransferReady;
		}

		// one picture, handed on as a handle that Dib2Bitmap takes back
		public ArrayList TransferPictures()
		{
			ArrayList pics = new ArrayList();
			pics.Add(GCHandle.ToIntPtr(GCHandle.Alloc(new Bitmap(source))));
			return pics;
		}

		public void CloseSrc() { }

		public static Bitmap Dib2Bitmap(IntPtr a_dib)
		{
			GCHandle h = GCHandle.FromIntPtr(a_dib);
			Bitmap bm = (Bitmap)h.Target;
			h.Free();
			return bm;
		}
	}
}
