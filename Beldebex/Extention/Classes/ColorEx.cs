/*
 * Converts between RGB and HSL with every component in [0,1], with private variants scaled to
 * [0,240], and also produces random colors. fromHsl builds a WPF Color by running three hue
 * offsets through hueToRgb. randomColor draws three bytes from a shared cryptographic generator.
 */
using System.Security.Cryptography;
using System.Windows.Media;

namespace Beldebex.Extention.Classes
{
	public class ColorEx
	{
		/// <summary>
		/// RGB转成HSL
		/// </summary>
		/// <param name="r">红色分量值[0,1]</param>
		/// <param name="g">绿色分量值[0,1]</param>
		/// <param name="b">蓝色分量值[0,1]</param>
		/// <param name="h">色调[0,1]</param>
		/// <param name="s">饱和度[0,1]</param>
		/// <param name="l">亮度[0,1]</param>
		private void rgbToHsl(double r, double g, double b, out double h, out double s, out double l)
		{
			h = 0;
			s = 0;
			l = 0;

			double max;
			// The min and max of the three channels drive both lightness and saturation; for r=1,
			// g=0, b=0 they are 0 and 1, so lightness is 0.5.
			double min = g < b ? g : b;
			min = r < min ? r : min;

			max = g > b ? g : b;
			max = r > max ? r : max;

			double diff = max - min;
			l = (max + min) / 2;

			// Equal channels are a gray with no hue or saturation; returning here also avoids
			// dividing by diff below.
			if (diff == 0)//r=g=b
			{
				h = 0;
				s = 0;
				return;
			}
			//饱和度
			if (l < 0.5)
			{
				// Below half lightness, saturation is diff over max+min; otherwise it is diff over
				// 2-max-min. Pure red has l=0.5, so it takes the second form: 1/(2-1)=1.
				s = diff / (max + min);
			}
			else
			{
				s = diff / (2 - max - min);
			}
			//色调
			double dr = ((max - r) / 6 + diff / 2) / diff;
			double dg = ((max - g) / 6 + diff / 2) / diff;
			double db = ((max - b) / 6 + diff / 2) / diff;

			// The hue starts from the sector of the largest channel, at 0, 1/3 or 2/3. For pure
			// red, dg and db are both 2/3 and dr is 0.5, so h = db - dg = 0.
			if (r == max)
			{
				h = db - dg;
			}
			else if (g == max)
			{
				h = 1.0 / 3 + dr - db;
			}
			else if (b == max)
			{
				h = 2.0 / 3 + dg - dr;
			}

			// The differences can fall outside [0,1]; one wrap by 1 brings the hue back into
			// range.
			if (h < 0)
			{
				h = h + 1;
			}

			if (h > 1)
			{
				h = h - 1;
			}
		}

		/// <summary>
		/// RGB转成HSL，缩放范围[0,240]
		/// </summary>
		/// <param name="r">红色分量值[0,1]</param>
		/// <param name="g">绿色分量值[0,1]</param>
		/// <param name="b">蓝色分量值[0,1]</param>
		/// <param name="h">色调[0,240]</param>
		/// <param name="s">饱和度[0,240]</param>
		/// <param name="l">亮度[0,240]</param>
		private void rgbToHsl240(double r, double g, double b, out double h, out double s, out double l)
		{
			rgbToHsl(r, g, b, out h, out s, out l);

			// The casts truncate, so 0.999 scales to 239.76 and stores 239.
			h = (int)(h * 240);
			s = (int)(s * 240);
			l = (int)(l * 240);
		}

		/// <summary>
		/// 根据色调计算颜色分量
		/// </summary>
		/// <param name="v1">中间值1</param>
		/// <param name="v2">中间值2</param>
		/// <param name="vH">色调偏移</param>
		/// <returns>颜色分量值[0,1]</returns>
		public static double hueToRgb(double v1, double v2, double vH)
		{
			// Wraps the hue offset once into [0,1], since fromHsl passes h+1/3 and h-1/3.
			if (vH < 0)
			{
				vH += 1;
			}

			if (vH > 1)
			{
				vH -= 1;
			}

			// A piecewise ramp over the hue circle: it rises from v1 to v2 in the first sixth,
			// stays at v2 until one half, falls back until two thirds, and is v1 after that.
			if ((6 * vH) < 1)
			{
				return (v1 + (v2 - v1) * 6 * vH);
			}

			if ((2 * vH) < 1)
			{
				return v2;
			}

			if ((3 * vH) < 2)
			{
				return (v1 + (v2 - v1) * ((2.0 / 3) - vH) * 6);
			}

			return v1;
		}

		/// <summary>
		/// 根据色调、饱和度和亮度获取颜色值
		/// </summary>
		/// <param name="h">色调[0,1]</param>
		/// <param name="s">饱和度[0,1]</param>
		/// <param name="l">亮度[0,1]</param>
		/// <returns>颜色值</returns>
		public static Color fromHsl(double h, double s, double l)
		{
			double r, g, b;

			// Zero saturation is a gray, with all channels equal to l*255.
			if (s == 0)
			{
				r = l * 255;
				g = l * 255;
				b = l * 255;
			}
			else
			{
				double v1, v2;

				// v2 and v1 are the upper and lower bounds each channel moves between. For h=0,
				// s=1, l=0.5: v2=1 and v1=0, so red gets hueToRgb at 1/3, which is v2 (255), while
				// green and blue get v1 (0).
				if (l < 0.5)
				{
					v2 = l * (1 + s);
				}
				else
				{
					v2 = (l + s) - (s * l);
				}
				v1 = 2 * l - v2;
				r = 255 * hueToRgb(v1, v2, h + (1.0 / 3));
				g = 255 * hueToRgb(v1, v2, h);
				b = 255 * hueToRgb(v1, v2, h - (1.0 / 3));
			}
			// The byte casts truncate the fraction rather than round it, so 127.5 becomes 127.
			return Color.FromRgb((byte)r, (byte)g, (byte)b);
		}

		/// <summary>
		/// 根据色调、饱和度和亮度获取颜色值，缩放范围[0,240]
		/// </summary>
		/// <param name="h">色调[0,240]</param>
		/// <param name="s">饱和度[0,240]</param>
		/// <param name="l">亮度[0,240]</param>
		/// <returns>颜色值</returns>
		private Color hsl240ToRgb(int h, int s, int l)
		{
			return fromHsl(h / 240d, s / 240d, l / 240d);
		}

		/// <summary>
		/// Shared by every randomColor call.
		/// </summary>
		public static System.Security.Cryptography.RNGCryptoServiceProvider RNG = new System.Security.Cryptography.RNGCryptoServiceProvider();
		public static System.Windows.Media.Color randomColor()
		{
			var b = new byte[3];
			RNG.GetBytes(b);
			// When all three channels exceed 150, each is lowered to exactly 150: 200 becomes 200
			// - 50 = 150, so the result is the gray (150,150,150).
			if (b[0] > 150 && b[1] > 150 && b[2] > 150)
			{
				b[0] -= (byte)(b[0] - 150);
				b[1] -= (byte)(b[1] - 150);
				b[2] -= (byte)(b[2] - 150);
			}
			return Color.FromRgb(b[0], b[1], b[2]);
		}
	}
}
