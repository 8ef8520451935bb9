/*
 * Compares two MathML strings structurally and builds an XML diff of them. compare parses both
 * inputs, records each document's MathML prefix in fields, then walks the two trees in parallel,
 * matching each node's type, name and attributes before its normalized children. diff does the
 * same prefix setup but writes a merged tree, copying matching nodes and wrapping mismatches in
 * changed, deleted or added elements. An optional transformer then rewrites that tree, and an
 * optional step packs the result into semantics with both inputs as annotation-xml. Helper methods
 * read the prefix fields, so they hold values from the latest compare or diff call.
 */
using System;
using com.belrabex.std;
using com.belrabex.util.type;
using com.belrabex.util.xml;

namespace com.belrabex.util.mathml {
    public class MathMLComparator {

        /// <summary>
        /// Values of the name attribute on the two annotation-xml elements that carry the original
        /// inputs when annotation is on.
        /// </summary>
        private static readonly string MATHML_ANNOTATION_BEFORE_NAME = "wrs-compare-before";
        private static readonly string MATHML_ANNOTATION_AFTER_NAME = "wrs-compare-after";
        /// <summary>
        /// Bound to the math prefix when the diff root gets namespace declarations, and checked
        /// against declarations found on the input roots.
        /// </summary>
        private static readonly string MATHML_NAMESPACE_URI = "http://www.w3.org/1998/Math/MathML";

        private DiffTransformerInterface diffTransformer;
        /// <summary>
        /// Local names of token elements; under them diff reports a mismatch as a deletion rather
        /// than a changed pair, and applyTransformation sends them to transformTokenElement.
        /// </summary>
        private Array<string> tokenElements;
        /// <summary>
        /// Local names of elements whose children diff treats as possibly reordered: a mismatched
        /// before child is marked deleted and the after child is kept for the next comparison.
        /// </summary>
        private Array<string> unorderedArgElements;
        /// <summary>
        /// When true, diff wraps its output in semantics holding both inputs; off by default.
        /// </summary>
        bool annotateComparisonInputs;

        /// <summary>
        /// Prefix of each input's root math element: an empty string for an unprefixed math, null
        /// when the root isn't math or binds its prefix to another namespace. Set by every compare
        /// and diff call and read by equalElementNames and applyTransformation.
        /// </summary>
        string beforeMMLPrefix;
        string afterMMLPrefix;
        /// <summary>
        /// Before prefix, or the after prefix when the before one is null; handed to the
        /// transformer as its second argument.
        /// </summary>
        string targetNamespace;

		/// <summary>
		/// Starts with no transformer and with annotations off.
		/// </summary>
		public MathMLComparator(){
			diffTransformer = null;
            tokenElements = Arrays.fromCSV("mi,mn,mo,mtext,ms,mspace");
            unorderedArgElements = Arrays.fromCSV("math,mrow");
            annotateComparisonInputs = false;
		}

        public bool compare(string before, string after) {
            Xml beforeXml = WXmlUtils.safeParseXML(before);
            Xml afterXml = WXmlUtils.safeParseXML(after);
            // Passing null as currentValue makes deduceMathMLPrefix inspect the element itself.
            beforeMMLPrefix = deduceMathMLPrefix(beforeXml.firstElement(), null);
            afterMMLPrefix = deduceMathMLPrefix(afterXml.firstElement(), null);
            targetNamespace = beforeMMLPrefix != null ? beforeMMLPrefix : afterMMLPrefix;
            return compare(beforeXml, afterXml);
        }

        /// <summary>
        /// Recursive equality: nodes must match by compareIgnoringChildren, then their normalized
        /// children must match pairwise in order with equal counts, and a leaf only matches another
        /// leaf.
        /// </summary>
        private bool compare(Xml a, Xml b) {
    
            // Elements or text nodes don't correspond to each other.
            if (!compareIgnoringChildren(a, b)) {
                return false;
            }
            
            // This is an element or text node
            
            // Get normalized children
            Array<Xml> normalizedChildren1 = getNormalizedChildren(a);
            Array<Xml> normalizedChildren2 = getNormalizedChildren(b);
            
            if (normalizedChildren1 == null || normalizedChildren2 == null) {
                // This is a leaf node, we're done
                return normalizedChildren1 == null && normalizedChildren2 == null;
            }
    
            // We have children
            Iterator<Xml> iter1 = normalizedChildren1.iterator();
            Iterator<Xml> iter2 = normalizedChildren2.iterator();
            while (iter1.hasNext() && iter2.hasNext()) {
                Xml child1 = iter1.next();
                Xml child2 = iter2.next();
                if (!compare(child1, child2)) {
                    return false;
                }
            }
    
            // A leftover child on either side means the lists differ in length, so three children
            // against two gives false even when the first two match.
            return !iter1.hasNext() && !iter2.hasNext();
        }

        public string diff(string before, string after) {
            Xml beforeXml = WXmlUtils.parseXML(before);
            Xml afterXml = WXmlUtils.parseXML(after);
            beforeMMLPrefix = deduceMathMLPrefix(beforeXml.firstElement(), null);
            afterMMLPrefix = deduceMathMLPrefix(afterXml.firstElement(), null);
            targetNamespace = beforeMMLPrefix != null ? beforeMMLPrefix : afterMMLPrefix;
            // The diff is written into a fresh document, and diff gives it one root, grouping
            // several top-level results under a changed element.
            Xml root = Xml.createDocument();
            diff(root, beforeXml, afterXml);
            if (diffTransformer != null) {
                applyTransformation(root);
            }

            if (annotateComparisonInputs) {
                // Create annotations
                Xml rootMath = root.firstElement();
               
                // prefixPos is -1 without a colon, so Substring(0) keeps the full name and the
                // prefix stays null; a leading colon also leaves it null.
                int prefixPos = rootMath.nodeName.IndexOf(":");
                string rootMathLocalName = rootMath.nodeName.Substring(prefixPos + 1);
                string mathPrefix = prefixPos > 0 ? rootMath.nodeName.Substring(0, prefixPos) : null;

                // Wrap the root with a math element if it isn't one
                if (!rootMathLocalName.Equals("math")) {
                    // The new wrapper is unprefixed with a default MathML namespace, so mathPrefix
                    // is reset to null for the elements created below.
                    Xml newRootMath = root.createElement("math");
                    newRootMath.set("xmlns", MATHML_NAMESPACE_URI);
                    newRootMath.addChild(WXmlUtils.importXml(rootMath, newRootMath));
                    root.removeChild(rootMath);
                    root.addChild(newRootMath);
                    rootMath = newRootMath;
                    mathPrefix = null;
                }

                // Only element children are counted; with none, semantics ends up holding just the
                // two annotations.
                int rootMathChildCount = WXmlUtils.getChildElementCount(rootMath);
                
                Xml semantics = rootMath.createElement(prefixedName("semantics", mathPrefix));
                
                if (rootMathChildCount > 1) {
                    // More than one child => Pack children with an additional mrow.
                    Xml rootChild = rootMath.createElement(prefixedName("mrow", mathPrefix));
                    // Each child is copied into the mrow and then removed from math, while the
                    // array keeps the loop over a fixed list.
                    Array<Xml> children = WXmlUtils.getElements(rootMath);
                    for (int i = 0; i < children.Length; ++i) {
                        rootChild.addChild(WXmlUtils.importXml(children[i], rootChild));
                        rootMath.removeChild(children[i]);
                    }
                    semantics.addChild(rootChild);
                }
                else if (rootMathChildCount == 1) {
                    // One child => discart the math tags
                    Xml child = WXmlUtils.importXml(rootMath.firstElement(), semantics);
                    rootMath.removeChild(rootMath.firstElement());
                    semantics.addChild(child);
                }
               
                // Create and add annotation tags with beforeXml and afterXml
                Xml beforeXmlAnnotation = createMathMLAnnotation(rootMath, beforeXml, MATHML_ANNOTATION_BEFORE_NAME, mathPrefix);
                Xml afterXmlAnnotation = createMathMLAnnotation(rootMath, afterXml, MATHML_ANNOTATION_AFTER_NAME, mathPrefix);
                
                // Both annotations embed a full copy of the parsed input document and follow the
                // content, before first.
                semantics.addChild(beforeXmlAnnotation);
                semantics.addChild(afterXmlAnnotation);
    
                // Final shape: math, then semantics, then the content followed by the before and
                // after annotations.
                rootMath.addChild(semantics);
            }
    
            return WXmlUtils.serializeXML(root);

        }

        /// <summary>
        /// A null or empty prefix gives the bare name, e.g. mrow with prefix m gives m:mrow and
        /// with null gives mrow.
        /// </summary>
        private static string prefixedName(string elementName, string prefix) {
            if (prefix != null && prefix.Length > 0) {
                return prefix + ":" + elementName;
            }
            return elementName;
        }

        public void setAnnotateComparisonInputs(bool value)
        {
            annotateComparisonInputs = value;
        }

        /// <summary>
        /// Depth-first pass over the diff tree: each element child is offered to the transformer,
        /// and a non-null result replaces it at the same index without being visited further, while
        /// a null result means recurse into the child.
        /// </summary>
        private void applyTransformation(Xml node) {
            // Array because we might remove/unpack nodes inside the foreach
            Array<Xml> children = Arrays.fromIterator(node.iterator());
            // The snapshot keeps indices aligned with the node's children, since each replacement
            // removes one child and inserts one at the same position.
            for (int i = 0, n = children.Length; i < n; i++) {
                Xml child = children[i];
                
                if (child.nodeType != Xml.Element) {
                    continue;
                }
                
                Xml replacement;
                
                if (isTokenElement(child)) {
                    replacement = diffTransformer.transformTokenElement(child, targetNamespace);
                } else {    
                    replacement = diffTransformer.transformRegularElement(child, targetNamespace);
                }
                
                if (replacement != null) {
                    node.removeChild(child);
                    node.insertChild(replacement, i);
                }
                else {
                    applyTransformation(child);
                }
    
            }
            // Holds only for the document's root element, which is reached only when it wasn't
            // replaced itself; it then gets xmlns declarations for both input prefixes unless
            // already present, e.g. prefix m gives xmlns:m and an empty prefix gives xmlns.
            if (node.nodeType == Xml.Element && node.parent() != null && node.parent().nodeType == Xml.Document) {
                // Add the MathML namespace to the root <math> element
                string mathPrefix;
                if (beforeMMLPrefix != null) {
                    mathPrefix = beforeMMLPrefix.Length > 0 ? "xmlns:" + beforeMMLPrefix : "xmlns";
                    if (node.get(mathPrefix) == null) {
                        node.set(mathPrefix, MATHML_NAMESPACE_URI);
                    }
                }
                if (afterMMLPrefix != null) {
                    mathPrefix = afterMMLPrefix.Length > 0 ? "xmlns:" + afterMMLPrefix : "xmlns";
                    if (node.get(mathPrefix) == null) {
                        node.set(mathPrefix, MATHML_NAMESPACE_URI);
                    }
                }
            }
        }

        private bool isUnorderedArgumentElement(Xml element) {
            // IndexOf returns -1 without a colon, so Substring(0) keeps the whole name.
            string localName = element.nodeName.Substring(element.nodeName.IndexOf(":") + 1);
            return this.unorderedArgElements.contains(localName);
        }

        private bool isTokenElement(Xml element) {
            string localName = element.nodeName.Substring(element.nodeName.IndexOf(":") + 1);
            return this.tokenElements.contains(localName);
        }

        /// <summary>
        /// Writes the diff of before's and after's children under parent, the output copy of the
        /// matched node. Two indices walk the child lists: matching pairs are copied shallowly and
        /// diffed recursively, and leftovers become deleted or added. Example under an mrow: before
        /// mi, mo, mn against after mn gives deleted mi, deleted mo, then mn, since mismatches
        /// there advance only the before side.
        /// </summary>
        private void diff(Xml parent, Xml before, Xml after) {
            Array<Xml> childrenBefore = getNormalizedChildren(before);
            Array<Xml> childrenAfter = getNormalizedChildren(after);

            Array<Xml> diffNodes = new Array<Xml>();

            int index1 = 0;
            int index2 = 0;
            // Leaf nodes yield null children, which are treated as an empty list.
            int size1 = childrenBefore != null ? childrenBefore.Length : 0;
            int size2 = childrenAfter != null ? childrenAfter.Length : 0;
            while (index1 < size1 && index2 < size2) {
                Xml chBefore = childrenBefore[index1];
                Xml chAfter = childrenAfter[index2];

                // On a mismatch, an ordered element treats it as a replacement at that position
                // and advances both sides; the document root, math, mrow and token elements take
                // the deletion branch instead.
                if (compareIgnoringChildren(chBefore, chAfter)) {
                    Xml element = WXmlUtils.importXmlWithoutChildren(chBefore, parent);
                    diffNodes.push(element);
                    diff(element, chBefore, chAfter);
                    index1++;
                    index2++;
                } else {
                    // Objects don't correspond.
                    if (parent.nodeType == Xml.Element && !isUnorderedArgumentElement(parent) && !isTokenElement(parent)) {
                        diffNodes.push(wrappedCopy(parent, chBefore, chAfter, "changed"));
                        index1++;
                        index2++;
                    } else {
                        // The elements can be in different order
                        diffNodes.push(wrappedCopy(parent, chBefore, null, "deleted"));
                        index1++;
                    }
                }
            }
            // Whatever remains after one side runs out has no partner on the other.
            while (index1 < size1) {
                diffNodes.push(wrappedCopy(parent, childrenBefore[index1], null, "deleted"));
                index1++;
            }
            while (index2 < size2) {
                diffNodes.push(wrappedCopy(parent, childrenAfter[index2], null, "added"));
                index2++;
            }

            Xml rootParent;
            // A document takes a single root element, so several top-level results are grouped
            // under one changed element.
            if (parent.nodeType == Xml.Document && diffNodes.Length > 1) {
                rootParent = parent.createElement("changed");
                parent.addChild(rootParent);
                parent = rootParent;
            }

            Iterator<Xml> it = diffNodes.iterator();
            while (it.hasNext()) {
                parent.addChild(it.next());
            }
        }

        public void setDiffTransformer(DiffTransformerInterface transformer) {
            this.diffTransformer = transformer;
        }

        /// <summary>
        /// Returns the prefix of a math element that is bound to MathML or not bound on it: m:math
        /// gives m, plain math gives an empty string. A non-math element, or a math whose prefix is
        /// bound to another URI, gives null. A non-null currentValue is returned unchanged.
        /// </summary>
        private string deduceMathMLPrefix(Xml element, string currentValue) {
            if (currentValue != null) {
                return currentValue;
            }
            int pos = element.nodeName.IndexOf(":");
            string localName = element.nodeName.Substring(pos + 1);
            if (!localName.Equals("math")) {
                return currentValue;
            }
            // Math.Max keeps the length at 0 when pos is -1.
            string prefix = element.nodeName.Substring(0, System.Math.Max(0, pos));
            string key = prefix.Length == 0 ? "xmlns" : "xmlns:" + prefix;
            if (element.get(key) != null && !element.get(key).Equals(MATHML_NAMESPACE_URI)) {
                return null;
            }
            return prefix;
        }

        /// <summary>
        /// Local names must match; prefixes must be equal, except that each side's own MathML
        /// prefix counts as the same, e.g. m:mi in before and mi in after match when the prefixes
        /// are m and empty.
        /// </summary>
        private bool equalElementNames(Xml before, Xml after) {
            int posBefore = before.nodeName.IndexOf(":");
            int posAfter = after.nodeName.IndexOf(":");
            string localNameBefore = before.nodeName.Substring(posBefore + 1);
            string localNameAfter = after.nodeName.Substring(posAfter + 1);
            if (!localNameBefore.Equals(localNameAfter)) {
                return false;
            }
            string prefixBefore = before.nodeName.Substring(0, System.Math.Max(0, posBefore));
            string prefixAfter = after.nodeName.Substring(0, System.Math.Max(0, posAfter));
            if (prefixBefore.Equals(beforeMMLPrefix) && prefixAfter.Equals(afterMMLPrefix)) {
                return true;
            }
            return prefixBefore.Equals(prefixAfter);
        }

        /// <summary>
        /// Shallow match: two nulls match and one null doesn't; types must agree, elements compare
        /// name and attributes, text and CDATA compare values, documents always match, and any
        /// other type such as a comment never does.
        /// </summary>
        private bool compareIgnoringChildren(Xml before, Xml after) {
    
            // Check equals and return false if some is not equal.
            if (before != null && after != null) {
                int type = before.nodeType;
                if (type != after.nodeType) {
                    return false;
                }
                if (type == Xml.Element) {
                    return equalElementNames(before, after) && compareAttributes(before, after);
                } else if (type == Xml.PCData || type == Xml.CData) {
                    return WXmlUtils.getNodeValue(before).Equals(WXmlUtils.getNodeValue(after));
                } else if (type == Xml.Document) {
                    return true;
                } else {
                    return false;
                }
            } else {
                return before == null && after == null;
            }
        }

        /// <summary>
        /// Checks both directions so an attribute present on only one side fails; namespace
        /// declarations are ignored and values are compared after whitespace normalization.
        /// </summary>
        private bool compareAttributes(Xml before, Xml after) {
            Iterator<string> it = before.attributes();
            string key;
            while (it.hasNext()) {
                key = it.next();
                
                // Skip namespaces
                if (key.Equals("xmlns") || StringTools.StartsWith(key, "xmlns:")) {
                    continue;
                }
                
                if (after.get(key) == null) {
                    return false;
                }
                
                // Normalize whitespace
                string value = WXmlUtils.normalizeWhitespace(before.get(key));
                string value2 = WXmlUtils.normalizeWhitespace(after.get(key));
                
                if (!value.Equals(value2)) {
                    return false;
                }
            }
    
            it = after.attributes();
            while (it.hasNext()) {
                key = it.next();
                
                // Skip namespace
                if (key.Equals("xmlns") || StringTools.StartsWith(key, "xmlns:")) {
                    continue;
                }
                
                if (before.get(key) == null) {
                    return false;
                }
                
                // Normalize whitespace
                string value = WXmlUtils.normalizeWhitespace(before.get(key));
                string value2 = WXmlUtils.normalizeWhitespace(after.get(key));
                
                if (!value2.Equals(value)) {
                    return false;
                }
            }
    
            return true;
        }

        /// <summary>
        /// With node2 the result is elementName holding a deleted wrapper of node and an added
        /// wrapper of node2; without it, elementName holds a copy of node directly.
        /// </summary>
        private Xml wrappedCopy(Xml parent, Xml node, Xml node2, string elementName) {
            Xml element = parent.createElement(elementName);
            if (node2 != null) {
                element.addChild(wrappedCopy(parent,
                        WXmlUtils.importXml(node, parent), null, "deleted"));
                element.addChild(wrappedCopy(parent, WXmlUtils
                        .importXml(node2, parent), null, "added"));
            } else {
                element.addChild(WXmlUtils.importXml(node, parent));
            }
    
            return element;
        }

        /// <summary>
        /// Returns null for anything but documents and elements, which callers treat as a leaf.
        /// Consecutive text and CDATA are merged into one PCData node, normalized and dropped if
        /// empty; other node kinds are skipped without ending the run, so text a, a comment and
        /// text b give one node ab.
        /// </summary>
        private Array<Xml> getNormalizedChildren(Xml node) {
            if (node.nodeType != Xml.Document && node.nodeType != Xml.Element) {
                return null;
            }

            Array<Xml> ret = new Array<Xml>();

            string buffer = null;
            string value;
            Iterator<Xml> iterator = node.iterator();
            while (iterator.hasNext()) {
                Xml child = iterator.next();
                if (child.nodeType == Xml.CData || child.nodeType == Xml.PCData) {
                    value = WXmlUtils.getNodeValue(child);
                    if (value != null) {
                        buffer = (buffer != null) ? buffer + value : value;
                    }
                }
                else if (child.nodeType == Xml.Element) {
                    // Ignore comments and the XML declaration
                    if (buffer != null) {
                        value = getNormalizedValue(node, buffer);
                        if (value != null && value.Length > 0) {
                            ret.push(node.createPCData(value));
                        }
                    }
                    buffer = null;
                    ret.push(child);
                }
            }
            if (buffer != null) {
                value = getNormalizedValue(node, buffer);
                if (value != null && value.Length > 0) {
                    ret.push(node.createPCData(value));
                }
            }
            return ret;
        }

        /// <summary>
        /// Text under cs keeps its exact whitespace; everywhere else it is normalized before
        /// comparison.
        /// </summary>
        private static string getNormalizedValue(Xml parent, string value) {
            string localName = parent.nodeName.Substring(parent.nodeName.IndexOf(":") + 1);
            if (!localName.Equals("cs")) {
                return WXmlUtils.normalizeWhitespace(value);
            }
            return value;
        }

        /// <summary>
        /// Builds annotation-xml with the given name attribute and encoding application/xml,
        /// wrapping a copy of mml.
        /// </summary>
        private Xml createMathMLAnnotation(Xml parent, Xml mml, string annotationName, string elementPrefix) {
            Xml annotation = parent.createElement(prefixedName("annotation-xml",elementPrefix));
            annotation.set("name", annotationName);
            annotation.set("encoding", "application/xml");
            annotation.addChild(WXmlUtils.importXml(mml, parent));
            return annotation;
        }
    }
}
