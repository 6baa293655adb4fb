using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Raltevio.Processor.Common.Default.PostProcessor
{
	internal class PostFile
	{
        internal string FileName { get; set; } 
        internal string RelativePath { get; set; } = string.Empty;
        internal string FileExtension { get; set; } = string.Empty;

		/// <summary>
		/// Example: RelativePath "sub", FileName "main", FileExtension ".txt" gives "sub\main.txt".
		/// </summary>
		internal string RelativeFilePath => Path.Combine(RelativePath, FileName + FileExtension);

		internal PostFile Parent { get; set; }
		internal List<PostFile> Children { get; set; } = new List<PostFile>();
		internal FileSection FileSection { get; set; } = new FileSection();

		// methods

		internal void AddChild(PostFile newChild)
		{
            // reassigning the parent if needed
            newChild.Parent?.Children.Remove(newChild);
            // Setting Parent only after removal from the old parent keeps a file in exactly one
            // Children list.
            newChild.Parent = this;
            Children.Add(newChild);
		}

		internal void ReplaceChild(PostFile newChild, PostFile oldChild)
		{
			// Reference equality in the default case; the new child takes the old one's index so
			// file order is kept.
			var index = Children.IndexOf(oldChild);
			if (index == -1)
			{
				throw new ArgumentException("oldChild is not a child of this.", nameof(oldChild));
			}

			Children.RemoveAt(index);
            // reassigning the parent if needed
            newChild.Parent?.Children.Remove(newChild);

			// If newChild already sat earlier in this same list, removing it shifts index by one.
			newChild.Parent = this;
			Children.Insert(index, newChild);
		}

		internal void InsertIntermediateParent()
		{
			// Example: A -> B becomes A -> new -> B, with new in B's old place among A's children.
			var parent = Parent;
			if (parent == null)
			{
				throw new ArgumentException("This PostFile does not have any parent.");
			}

			// creating new parent
			var newParent = new PostFile();

			// updating grand parent with new parent
			parent.ReplaceChild(newParent, this);

			// setting this PostFile a child of the new parent
			newParent.AddChild(this);
		}

		internal bool Exist(string folderPath)
		{
            // A file with no name and no extension is treated as absent rather than looked up.
            if (String.IsNullOrWhiteSpace(FileName + FileExtension))
			{
				return false;
			}
			return File.Exists(Path.Combine(folderPath, RelativeFilePath));
		}

		internal void GenerateFiles(string folderPath)
		{
			if (string.IsNullOrWhiteSpace(folderPath))
			{
				throw new ArgumentException("This destination folder is empty.");
			}
			
			// Each file's RelativePath is joined once, in GenerateFile, to the same output folder.
			GenerateFile(folderPath);
			foreach (var child in Children)
			{
				child.GenerateFiles(folderPath);
			}
		}

		internal void GenerateFile(string folderPath)
		{
            // Checking if the path is valid
            if (string.IsNullOrWhiteSpace(FileName + FileExtension))
            {
                throw new ArgumentException("This PostFile does not have any file name.");
            }

            // creating the folder path if missing
            var directory = Path.GetDirectoryName(Path.Combine(folderPath, RelativeFilePath));
            // Creates any missing folders so FileMode.Create does not fail on a new subfolder.
            if (directory != null && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // FileMode.Create truncates an existing file, so generating again overwrites.
            using (var stream = new FileStream(Path.Combine(folderPath, RelativeFilePath), FileMode.Create))
		    using (var streamWriter = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true })  // UTF8 without BOM
		    {
				WriteAllSections(FileSection, streamWriter);
			}

            
		}

		/// <summary>
		/// Disposes each section after writing, so a PostFile can be generated only once.
		/// </summary>
		private void WriteAllSections(FileSection fileSection, StreamWriter streamWriter)
		{
			streamWriter.Write(fileSection.Header);

			// copying the memory stream to the post file stream
			fileSection.MemoryStream.Position = 0;
			// Bytes go straight to the base stream; writing the header first with AutoFlush on
			// keeps the header ahead of them.
			fileSection.MemoryStream.CopyTo(streamWriter.BaseStream);
			fileSection.MemoryStream.Close();

			// writing sub file sections
			foreach (var subFileSection in fileSection.SubFileSections)
			{
				// recursive call since we don't know the depth
				WriteAllSections(subFileSection, streamWriter);
			}

			// Footer comes after all sub-sections, so each section wraps its children.
			streamWriter.Write(fileSection.Footer);

			fileSection.Dispose();
		}
	}
}
