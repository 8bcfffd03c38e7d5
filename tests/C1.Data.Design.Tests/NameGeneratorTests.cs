using System.Collections;
using Xunit;

namespace C1.Data.Design.Tests
{
    // The design assembly's own name helper: identifiers made valid and unique, and the parsers of
    // bracketed names, sort items and connection strings.
    public class NameGeneratorTests
    {
        [Fact]
        public void NamesAreMadeValidAndUnique()
        {
            var generator = new NameGenerator();

            Assert.Equal("__a1", generator.MakeUniqueName("1 a", true, new ArrayList { "__A" }, null));
            Assert.Equal("Unnamed", generator.MakeUniqueName("", true, null, null));
            // The leading # is dropped and the space becomes an underscore.
            Assert.Equal("a_b", NameGenerator.ToIdentifier("#a b"));
            string name = "Unit Price";
            // The space in the name is why the brackets are added.
            NameGenerator.WrapIdentifier(ref name, "[", "]", false);
            Assert.Equal("[Unit Price]", name);
        }

        [Fact]
        public void TokensSortItemsAndConnectionStringsAreRead()
        {
            int pos = 0;
            // The backslash escapes the inner bracket; 6 is the index just past the closing
            // bracket, at the space.
            Assert.Equal("a]b", NameGenerator.ReadToken(@"[a\]b] x", ref pos));
            Assert.Equal(6, pos);
            bool descending;
            pos = 0;
            // Only the first item is read, up to the comma.
            Assert.Equal("Price", NameGenerator.ReadOrderItem("Price DESC, Name", ref pos, out descending));
            Assert.True(descending);
            pos = 0;
            Assert.Equal("Unit Price", NameGenerator.ReadOrderItem("[Unit Price] ASC", ref pos, out descending));
            Assert.False(descending);
            // The leading part without "=" is stored under NameKey, and the quotes around values
            // are removed.
            var values = NameGenerator.ParseConnectionString("shop, Data Source='shop.db'");
            Assert.Equal("shop", values[NameGenerator.NameKey]);
            Assert.Equal("shop.db", values["Data Source"]);
        }
    }
}
