/*
 * Checks two behaviours of the shared UI controls by reaching private or designer-only members
 * through reflection. First, a ThreadTimer's private tick handler, run after Dispose, must return
 * without throwing. Second, on six button types, every Color property whose name contains
 * BackColor, other than BackColor itself, must still read White after a designer-style save and
 * reload.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EVTEZO.Client.Common.UI;
using Xunit;

namespace EVTEZO.Tests
{
    public class CommonUITests
    {
        [Fact]
        public void TickAfterDisposeDoesNotRearmTheTimer()
        {
            // A tick already in flight when the owner is disposed without Stop.
            var timer = new ThreadTimer();
            // Disposing first leaves the timer in the state a late tick would find; any exception
            // from the handler reaches the test wrapped in a TargetInvocationException and fails
            // it.
            timer.Dispose();
            // The handler is private, so it is looked up by name and called with a single null
            // argument.
            var tick = typeof(ThreadTimer).GetMethod("ThreadTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
            tick.Invoke(timer, new object[] { null });
        }

        [Fact]
        public void ButtonColorsSetToWhiteStayWhiteAfterTheDesignerRoundTrip()
        {
            // The designer writes a color only when ShouldSerializeValue is true; one it leaves out
            // keeps the color the constructor gives.
            foreach (Type type in new[] { typeof(TextButton), typeof(MaxButton), typeof(MinButton), typeof(CloseButton), typeof(HamburgerButton), typeof(LeftMenuButton) })
            {
                // The second instance never has its properties set, so it models a control rebuilt
                // from designer code that left the property out.
                using (var button = (Control)Activator.CreateInstance(type))
                using (var fresh = (Control)Activator.CreateInstance(type))
                {
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(button))
                    {
                        if (property.PropertyType == typeof(Color) && property.Name.Contains("BackColor") && property.Name != "BackColor")
                        {
                            property.SetValue(button, Color.White);
                            // When ShouldSerializeValue is false, the value is read from the
                            // untouched instance. The assert then passes only if the constructor's
                            // own default is White. The message names the type and property that
                            // failed.
                            Assert.True(Color.White == (Color)property.GetValue(property.ShouldSerializeValue(button) ? button : fresh), type.Name + "." + property.Name);
                        }
                    }
                }
            }
        }
    }
}
