/*
 * Tests that cameras are read from the host's item tree and turned into camera records. Each tree
 * test replaces the top-level item of the shared Configuration.Instance through SetRoot, so the
 * controller reads whichever tree the test set last. The last two tests build XProtectCamera
 * directly and check that its serialized FQID converts back to the item's ids.
 */
using System;
using System.Linq;
using BraraFen.Models;
using BraraFen.Tools;
using VideoOS.Platform;
using Xunit;

namespace BraraFen.Tests
{
    public class CameraTests
    {
        /// <summary>
        /// Each item gets a fresh ObjectId, and HasChildren is Yes only when children are passed,
        /// which keeps the flag in step with the list.
        /// </summary>
        private static Item NewItem(string name, Guid kind, FolderType folderType, params Item[] children)
        {
            var item = new Item(new FQID { ObjectId = Guid.NewGuid(), Kind = kind, FolderType = folderType }, name)
            {
                HasChildren = children.Length > 0 ? HasChildren.Yes : HasChildren.No
            };
            item.GetChildren().AddRange(children);
            return item;
        }

        private static void SetRoot(Item root)
        {
            // Clearing first leaves exactly one top-level item, because every test shares this
            // list.
            Configuration.Instance.GetItems().Clear();
            Configuration.Instance.GetItems().Add(root);
        }

        [Fact]
        public void CamerasAreFoundInsideFoldersOfARootWithChildren()
        {
            // The expected names show that camera-kind items marked as folders (All cameras, Yard)
            // are searched but not listed, and that Speaker, which is of another kind, is left
            // out.
            var root = NewItem("Site", Guid.NewGuid(), FolderType.No,
                NewItem("All cameras", Kind.Camera, FolderType.SystemDefined,
                    NewItem("Gate", Kind.Camera, FolderType.No),
                    NewItem("Yard", Kind.Camera, FolderType.UserDefined,
                        NewItem("Door", Kind.Camera, FolderType.No))),
                NewItem("Speaker", Guid.NewGuid(), FolderType.No));
            SetRoot(root);

            var names = XProtectController.GetInstance().Cameras.Select(c => c.Name).OrderBy(n => n);

            Assert.Equal(new[] { "Door", "Gate" }, names);
        }

        [Fact]
        public void ARootThatIsACameraWithoutChildrenIsItsOnlyCamera()
        {
            SetRoot(NewItem("Gate", Kind.Camera, FolderType.No));

            var names = XProtectController.GetInstance().Cameras.Select(c => c.Name);

            Assert.Equal(new[] { "Gate" }, names);
        }

        [Fact]
        public void AHostItemBecomesACameraWhoseFqidReadsBack()
        {
            var item = NewItem("Gate", Kind.Camera, FolderType.No);

            var camera = new XProtectCamera(item);
            var fqid = ObjectConverter.ConvertToFQID(camera.FQID);

            Assert.Equal("Gate", camera.Name);
            Assert.Equal(item.FQID.ObjectId, fqid.ObjectId);
            Assert.Equal(Kind.Camera, fqid.Kind);
            Assert.Equal(FolderType.No, fqid.FolderType);
        }

        [Fact]
        public void AValueThatIsNotAnItemLeavesTheDefaults()
        {
            // A string is not an Item, so the constructor is expected to set nothing.
            var camera = new XProtectCamera("Gate");

            Assert.Null(camera.FQID);
            Assert.Null(camera.Name);
        }
    }
}
