using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Selvinex.Common;
using Selvinex.Flash;
using Selvinex.SMP;
using SolvoBex;
using Xunit;

namespace Selvinex.Tests
{
    /// <summary>
    /// The rules SolvoBex's jobs rest on: the specification it picks, the file format and the password block.
    /// </summary>
    public class SolvoBexRuleTests : IDisposable
    {
        readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        static ConfigurationSpecification Specification()
        {
            return new ConfigurationSpecification(typeof(MainForm).Assembly.FindResources("*.cfg").Single());
        }

        [Fact]
        public void FindResourcesTakesAPatternWithoutTheVariantOrATermAnywhere()
        {
            Assembly solvoBex = typeof(MainForm).Assembly;
            Assert.Single(solvoBex.FindResources("*.cfg"));
            Assert.Single(solvoBex.FindResources("*_s.cfg"));
            Assert.Equal(3, solvoBex.FindResources("Caption.xml").Length);
        }

        [Fact]
        public void NotEqualConditionMatchesOnlyAValueOutsideItsList()
        {
            var condition = new NumericalCondition(SmpAdiParamCode.UnitSystem, NumericalConditionComparisonType.NotEqual, new[] { 1.0, 2.0 });
            Assert.False(condition.Match(1));
            Assert.True(condition.Match(3));
        }

        [Fact]
        public void StartOptionsAreTheArgumentsThatBeginWithADash()
        {
            // test.sh starts the runner with "-parallel none -noappdomain".
            var options = new AppSettings();
            Assert.True(options.LoadFromArguments());
            Assert.Equal(string.Empty, options["noappdomain"]);
            Assert.Null(options["none"]);
        }

        [Fact]
        public void SavedValuesOfEveryTypeLoadBackWithTheChecksumOfTheFile()
        {
            var configuration = new ModuleConfiguration(Specification());
            string[][] values =
            {
                new[] { "UnitSystem", "Degree" }, new[] { "MaxCur", "2.5" }, new[] { "MaxVel", "0.1" }, new[] { "CommutationTable", "01-02-0A" },
                new[] { "InvertMotor", "Yes" }, new[] { "CanBaud", "500" }, new[] { "MACAddr", "11:22:33:44:55:66" }, new[] { "HostName", "module-1" },
                new[] { "IPAddress", "192.168.1.1" },
            };
            ModuleParameter[] parameters = values.Select(i => configuration.FindParameter(j => j.Descriptor.Nickname == i[0])).ToArray();
            for (int i = 0; i < values.Length; i++) parameters[i].TextValue = values[i][1];
            ModuleConfiguration.SaveParameters(file, parameters, SmpSwType.PTA, 310, 120);

            ModuleConfigurationFileHeader header;
            SixSettings flash;
            uint checksum;
            ModuleParameter[] loaded = ModuleConfiguration.LoadParameters(Specification(), file, out header, out flash, out checksum);

            Assert.Equal(header.Checksum, checksum);
            Assert.Null(flash);
            Assert.Equal(parameters.Select(i => i.Data), loaded.Select(i => i.Data));
        }

        [Fact]
        public void PasswordBlockHoldsThePasswordOfTheUserLevel()
        {
            ModuleParameter[] parameters = new ModuleConfiguration(Specification()).FindParameters(i => i.Descriptor.Nickname == "Id");
            parameters[0].NumericValue = 12;

            ModuleConfiguration.SaveParameters(file, parameters, SmpSwType.PTA, 310, 120);
            Assert.DoesNotContain("0x7DDA", Encoding.ASCII.GetString(File.ReadAllBytes(file)));

            // The block is encrypted with the module data (firmware type, format, hardware version, each also
            // byte swapped) followed by the firmware type and format, or by the serial number if there is one.
            byte[] module = { 2, 0, 100, 0, 120, 0, 0, 2, 0, 100, 0, 120 };
            foreach (var level in new[] { Tuple.Create("profi", 0u), Tuple.Create("root", 12345678u) })
            {
                ModuleConfiguration.SaveParameters(file, parameters, SmpSwType.PTA, 310, 120, level.Item1, level.Item2);
                byte[] data = File.ReadAllBytes(file);
                int block = Bytes.Search(data, Encoding.ASCII.GetBytes("\r\n0x7DDA=MCM")) + 12;
                byte[] key = Bytes.Combine(module, level.Item2 == 0 ? new byte[] { 2, 0, 100, 0 } : BitConverter.GetBytes(level.Item2));
                Assert.Equal(level.Item1, Strings.FromNullTerminated(new Aes16(key).Decrypt(Bytes.Extract(data, block, 16)), 0, 16));
                Assert.Equal("0x7D88=12 ; Id", Encoding.ASCII.GetString(data, block + 18, 14));
            }
        }
    }
}
