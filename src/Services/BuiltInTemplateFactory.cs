/*
 * Builds the stock check layouts used when no templates are stored: three templates with the same
 * field set, shifted down the page by a per-template vertical offset. CreateTemplate supplies the
 * shared settings and MICR pattern, and CreateField gives each field Arial and visible defaults.
 * CreateBlankFromBuiltIn reuses the first layout as a user-editable copy.
 */
using System;
using System.Collections.Generic;
using CheckManagementPelviTor.Models;

namespace CheckManagementPelviTor.Services
{
    public static class BuiltInTemplateFactory
    {
        public static List<CheckTemplate> CreateDefaults()
        {
            // Offsets are in the 850 by 1100 layout grid that the renderer scales to the page, and
            // each field's Y adds the offset, so the middle template's payee sits at 365 + 70 =
            // 435.
            return new List<CheckTemplate>
            {
                CreateTemplate("Prototype - Top", "top", 40),
                CreateTemplate("Prototype - Middle", "middle", 365),
                CreateTemplate("Prototype - Bottom", "bottom", 690)
            };
        }

        /// <summary>
        /// A fresh set is built on every call, so the returned copy shares no objects with other
        /// templates; it gets a new id and IsBuiltIn false.
        /// </summary>
        public static CheckTemplate CreateBlankFromBuiltIn(string name)
        {
            CheckTemplate template = CreateDefaults()[0];
            template.Id = Guid.NewGuid().ToString("N");
            template.Name = name;
            template.IsBuiltIn = false;
            return template;
        }

        private static CheckTemplate CreateTemplate(string name, string stockPosition, float topOffset)
        {
            // Every call generates a new id, so built-ins from separate calls never share ids.
            return new CheckTemplate
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = name,
                IsBuiltIn = true,
                StockPosition = stockPosition,
                DrawPlainPaperGuide = true,
                MicrPattern = "C<<CHECKNO>>C T<<ROUTING>>T A<<ACCOUNT>>A",
                MicrFontName = "MICR Encoding",
                MicrFontSize = 12,
                Fields = new List<TemplateField>
                {
                    CreateField(CheckFieldContentKinds.Date, 640, topOffset + 22, 150, 24, 11),
                    CreateField(CheckFieldContentKinds.CheckNumber, 720, topOffset + 2, 80, 20, 10, "right"),
                    CreateField(CheckFieldContentKinds.Payee, 150, topOffset + 70, 420, 26, 11),
                    CreateField(CheckFieldContentKinds.Amount, 620, topOffset + 70, 140, 26, 11, "right"),
                    CreateField(CheckFieldContentKinds.AmountWords, 150, topOffset + 110, 610, 24, 10),
                    CreateField(CheckFieldContentKinds.Memo, 135, topOffset + 230, 230, 22, 9),
                    CreateField(CheckFieldContentKinds.Signature, 540, topOffset + 190, 180, 48, 10),
                    CreateField(CheckFieldContentKinds.Logo, 40, topOffset + 25, 90, 45, 9),
                    CreateField(CheckFieldContentKinds.Micr, 95, topOffset + 274, 650, 28, 12)
                }
            };
        }

        /// <summary>
        /// Align defaults to "left", which the renderer handles like any unrecognized value, as
        /// near alignment; DrawBorder stays off.
        /// </summary>
        private static TemplateField CreateField(string kind, float x, float y, float width, float height, float fontSize, string align = "left")
        {
            return new TemplateField
            {
                Kind = kind,
                X = x,
                Y = y,
                Width = width,
                Height = height,
                FontName = "Arial",
                FontSize = fontSize,
                Visible = true,
                Align = align,
                DrawBorder = false
            };
        }
    }
}
