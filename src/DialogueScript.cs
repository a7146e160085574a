/*
 * Asset whose script text is parsed into speaker/text pieces each time Unity deserializes it;
 * editing the text rebuilds the list on the next deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class DialogueScript : ScriptableObject, ISerializationCallbackReceiver
{
    [TextArea(20, 50)]
    public string script;

    /// <summary>
    /// Not serialized; OnAfterDeserialize rebuilds it from script.
    /// </summary>
    [NonSerialized]
    public List<Piece> pieces = new List<Piece>();

    public struct Piece
    {
        public string text;
        public string name;
    }

    public void OnAfterDeserialize()
    {
        pieces.Clear();

        // Blocks are split on two blank lines and paragraphs on one blank line. The first line of
        // a block is the speaker name, shared by every paragraph in that block.
        foreach (string block in script.Split(new string[] { "\n\n\n" }, StringSplitOptions.RemoveEmptyEntries)) {
            string[] parts = block.Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries);
            string name = string.Empty;
            for (int i = 0; i < parts.Length; i++) {
                string text = parts[i];
                if (i == 0) {
                    string[] lines = block.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    name = lines[0];
                    // Only the first paragraph loses the name line, with every copy of it removed.
                    // For example, "Guard\nHi\n\nBye" yields (Guard, Hi) and (Guard, Bye).
                    text = parts[0].Replace(name + "\n", string.Empty);
                }
                Piece piece;
                piece.name = name;
                piece.text = text;
                pieces.Add(piece);
            }
        }
    }
    public void OnBeforeSerialize() {}
}
