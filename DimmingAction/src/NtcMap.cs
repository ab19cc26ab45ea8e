/*
 * Plain mutable record holding two unsigned 16-bit values and one double-precision resistance.
 */
using System;

namespace DimmingAction
{
   public class NtcMap
    {
         public UInt16 T { get; set; }       //ADC值
         public double R { get; set; }       //阻值 KΩ
         public UInt16 V { get; set; }       //温度值
     
    }
}
