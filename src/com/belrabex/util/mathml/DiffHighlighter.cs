using System;

namespace com.belrabex.util.mathml {
    /// <summary>
    /// This implementation of the interface draws a colored background for elements marked as changed, added or deleted by the parser from a 
    /// "semantic diff" Document node. Note that this implementation may add additional presentation MathML markup than the original expression.
    /// </summary>
    public class DiffHighlighter : DiffTransformerInterface {
        /// <summary>
        /// Colours are packed 0xRRGGBB values. hex(..., 6) turns them into the six-digit form that
        /// mathbackground uses.
        /// </summary>
        private static readonly int DEFAULT_ADDITION_COLOR = 0xD5EACD;
        private static readonly int DEFAULT_DELETION_COLOR = 0xF0D6D6;

        private com.belrabex.std.Array<string> mathExclusiveAttributes;
        private int additionColor;
        private int deletionColor;

        /// <summary>
        /// Constructs the highlighter with default colors.
        /// </summary>
        public DiffHighlighter() {
            this.setColors(DEFAULT_ADDITION_COLOR, DEFAULT_DELETION_COLOR);
            // These attributes belong only on math. wrapInStyle drops them when it turns a math
            // element into an mstyle.
            this.mathExclusiveAttributes = com.belrabex.util.type.Arrays.fromCSV(
                    "display,maxwidth,overflow,altimg,altimg-width,altimg-height" +
                    ",altimg-valign,alttext,cdgroup");
        }

        /// <summary>
        /// Configures the highlighter with the given colors. For compactness colors are represented as a decimal positive integer. E.g.
        ///  for an added formula, the green color typically used is 0xD5EACD. Then to represent this number in decimal it would be
        ///  213*256*256 + 234*256 + 205 = 14,019,277
        /// </summary>
        /// <param name="additionColor">The color to use for added Presentation nodes.</param>
        /// <param name="deletionColor">The color to use for deleted Presentation nodes.</param>
        public void setColors(int additionColor, int deletionColor) {
            this.additionColor = additionColor;
            this.deletionColor = deletionColor;
        }

        /// <summary>
        /// The color to use for a node. 
        /// </summary>
        /// <param name="forAddition">If true, the color for added nodes, if false, the color for deleted nodes.</param>
        /// <returns>A number representing a color in packed 24 bits style.</returns>
        public int getColor(bool forAddition) {
            return forAddition ? this.additionColor : this.deletionColor;
        }

        /// <summary>
        /// Returns an already highlighted tree structure for the given element node, wrapping it in any required additional tag.
        /// </summary>
        /// <param name="node">The XML node representing a changed, deleted or added element node.</param>
        /// <param name="mmlPrefix">The prefix to use for the MathML namespace in the newly created elements.</param>
        /// <returns>A new node such that it contains the same markup as receive it, with added elements required for the highlighting.</returns>
        public com.belrabex.std.Xml transformRegularElement(com.belrabex.std.Xml node, string mmlPrefix) {
            com.belrabex.std.Xml newnode = null;
            // A diff node directly under the document replaces the whole formula, so its wrapper
            // must be math. Deeper ones get an mrow.
            bool isTop = node.parent().nodeType == com.belrabex.std.Xml.Document;
            
            // The first element child is the old content, shown in the deletion colour. The second
            // is the new content, shown in the addition colour.
            if (node.nodeName.Equals("changed")) {
                com.belrabex.std.Iterator<com.belrabex.std.Xml> it = node.elements();                
                com.belrabex.std.Xml leftContent = this.wrapInStyle(it.next(), this.getColor(false), mmlPrefix);
                com.belrabex.std.Xml rightContent = this.wrapInStyle(it.next(), this.getColor(true), mmlPrefix);
                
                newnode = node.createElement(makeQName(mmlPrefix, isTop ? "math" : "mrow"));
                newnode.addChild(leftContent);
                newnode.addChild(rightContent);

            } else if (node.nodeName.Equals("added") || node.nodeName.Equals("deleted")) {
                int color = this.getColor(node.nodeName.Equals("added"));
                newnode = this.wrapInStyle(node, color, mmlPrefix);
            }
            
            // Any other node name yields null.
            return newnode;
        }

        /// <summary>
        /// Returns a highlighted node for a token element that holds added or deleted content, or null if it holds none.
        /// </summary>
        /// <param name="node">The node to check highlighting for.</param>
        /// <param name="mmlPrefix">The prefix to use for the MathML namespace in the newly created elements.</param>
        /// <returns>A node to replace the original node with or null to keep the original node.</returns>
        public com.belrabex.std.Xml transformTokenElement(com.belrabex.std.Xml node, string mmlPrefix) {
            com.belrabex.std.Xml newnode = null;
            // The children are copied to an array first because the loop moves them out of node.
            com.belrabex.std.Array<com.belrabex.std.Xml> children = com.belrabex.util.type.Arrays.fromIterator<com.belrabex.std.Xml>(node.iterator());
            
            for (int i = 0; i < children.Length; i++) {
                com.belrabex.std.Xml child = children[i];
                
                if (!(child.nodeType == com.belrabex.std.Xml.Element)) {
                    // Text before any <added>/<deleted> node goes in the duplicate node below;
                    // text after one goes in a duplicate node of its own
                    if (newnode != null) {
                        com.belrabex.std.Xml dupnode = newnode.createElement(node.nodeName);
                        node.removeChild(child);
                        dupnode.addChild(child);
                        newnode.addChild(dupnode);
                    }
                } else if (child.nodeName.Equals("added") || child.nodeName.Equals("deleted")) {
                    // This means that there are changes inside a token element:
                    // we have to create a new mrow
                    if (newnode == null) {
                        // The result becomes an mrow holding the pieces. The token's content
                        // before the first diff is moved into a duplicate token of the same name.
                        newnode = node.createElement(makeQName(mmlPrefix, "mrow"));
                        
                        // We have to create a duplicate node with 
                        // children up to now
                        if (i > 0) {                            
                            com.belrabex.std.Xml dupnode = newnode.createElement(node.nodeName);
                            for (int j = 0; j < i; ++j) {
                                node.removeChild(children[j]);
                                dupnode.addChild(children[j]);
                            }
                            newnode.addChild(dupnode);
                        }
                    }
                    
                    // Create new node for the <added> or <deleted> element
                    com.belrabex.std.Xml insertedStyle = node.createElement(makeQName(mmlPrefix, "mstyle"));
                    insertedStyle.@set("mathbackground", "#" + com.belrabex.std.StringTools.hex(child.nodeName.Equals("added")
                                    ? this.additionColor : this.deletionColor, 6));
                    
                    // The copy is built from node rather than child, so the highlighted content is
                    // wrapped like the token it came from instead of in an added or deleted
                    // element.
                    com.belrabex.std.Xml childDup = com.belrabex.util.xml.WXmlUtils.importXmlWithoutChildren(node, node);
                    com.belrabex.util.xml.WXmlUtils.copyChildren(child, childDup);

                    insertedStyle.addChild(childDup);
                    newnode.addChild(insertedStyle);
                } else {
                    if (newnode != null) {
                        // This condition is met after we found <added>/<deleted> nodes
                        // and now we are in another element which is not part of the diff
                        node.removeChild(child);
                        newnode.addChild(child);
                    }
                }
            }
            
            return newnode;
        }

        /// <summary>
        /// Wraps the given elements into an mstyle tag if required, and style the background color with the given value.
        /// </summary>
        private com.belrabex.std.Xml wrapInStyle(com.belrabex.std.Xml node, int color, string mmlPrefix) {
            // A math element cannot sit inside an mstyle, so its children go into an mrow and its
            // attributes move to the mstyle. display="block" becomes displaystyle="true", and any
            // other display value becomes "false".
            bool needMrow = node.firstElement() != null && node.firstElement().nodeName.Equals("math");
            
            com.belrabex.std.Xml target = node.createElement(makeQName(mmlPrefix, "mstyle"));
            if (needMrow) {
                com.belrabex.std.Xml math = node.firstElement();
                com.belrabex.std.Xml row = node.createElement(makeQName(mmlPrefix, "mrow"));
                com.belrabex.util.xml.WXmlUtils.copyChildren(math, row);
                target.addChild(row);
                
                // It is a math element: we pick the attributes from the math element
                // and copy them to the target, but converting them from the "display" attribute to "displaystyle". Also,
                // we omit those attributes that are exclusive of math.
                com.belrabex.std.Iterator<string> itr = math.attributes(); 
                while (itr.hasNext()){
                    var attr = itr.next();
                    if (attr.Equals("display")) {                        
                        target.@set("displaystyle", math.@get(attr).Equals("block") ? "true" : "false");
                    } else if (!this.mathExclusiveAttributes.contains(attr)) {
                        target.@set(attr, math.@get(attr));
                    }
                }
            } else {                
                // Only node's children are copied, not node itself, so the added, changed or
                // deleted tag does not reach the output.
                com.belrabex.util.xml.WXmlUtils.copyChildren(node, target);
            }
            
            target.@set("mathbackground", "#" + com.belrabex.std.StringTools.hex(color, 6));            
            return target;
        }

        /// <summary>
        /// A null or empty prefix gives an unprefixed name. "m" and "mrow" give "m:mrow".
        /// </summary>
        private static string makeQName(string prefix, string name) {
            return (prefix != null && prefix.Length > 0) ? prefix + ":" + name : name;
        }
    }
}
