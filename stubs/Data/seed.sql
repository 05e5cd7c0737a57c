-- Stand-in of the suite's portal: the portal's own data (users, grants, access items) and the other modules' records.

INSERT INTO EMPLOYEE (EMPLOYEEID, NAME) VALUES
	('PLANNER1', 'Pat Planner'),
	('REVIEWER2', 'Robin Reviewer'),
	('INSPECTOR3', 'Ivy Inspector');

INSERT INTO USERS (USERID, EMPLOYEEID) VALUES
	('planner', 'PLANNER1'),
	('viewer', 'REVIEWER2');

-- planner: every Planning right. viewer: every application-type/review-type right, but on the status side only
-- the viewer tabs and viewing details: no Update, no Create Review, no Record Review Results, no Action Menu,
-- no Plan Copy tab, no detail Update/Delete (HaveAccRight and the screens need both sides).
INSERT INTO USERGRANT (USERID, PATH) VALUES
	('planner', 'CDR/Planning'),
	('viewer', 'CDR/Planning/Application Types'),
	('viewer', 'CDR/Planning/ReviewDetail'),
	('viewer', 'CDR/Planning/ApplicationDetail'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Review Details/View'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Application Details/View'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Attachments/View'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Log'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Problems'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Results'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Site Property'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Application Information'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View Planning Review'),
	('viewer', 'CDR/Planning/Status Codes/Review/View Review/View History'),
	('viewer', 'CDR/Planning/Status Codes/Review/Review Detail/View');

-- Access items: the Planning root (so every Planning path has an id), and the items of the Planning seed's
-- review detail types (10, 11) and application detail types (20, 21).
INSERT INTO ACCESSITEM (ACCESSID, PATH) VALUES
	(2, 'CDR/Planning'),
	(10, 'CDR/Planning/ReviewDetail/STRUCTURAL'),
	(11, 'CDR/Planning/ReviewDetail/FIRE'),
	(20, 'CDR/Planning/ApplicationDetail/ZONING'),
	(21, 'CDR/Planning/ApplicationDetail/HERITAGE');

INSERT INTO ADDRESS (ADDRKEY, STNO, STNAME, CITY) VALUES
	(2, '12', 'Harbour Road', 'Welton'),
	(3, '5', 'Mill Lane', 'Welton'),
	(4, '221', 'High Street', 'Ashby');

INSERT INTO PARCEL (PARCELKEY, PARCELNO) VALUES
	(2, 'P-1001'),
	(3, 'P-1002');

INSERT INTO PROPERTY (PROPERTYKEY, NAME) VALUES
	(2, 'Harbour Cottage'),
	(3, 'Ashby Depot');

INSERT INTO ASSET (ASSETKEY, ASSETID) VALUES
	(2, 'RD-017'),
	(3, 'SW-204');

INSERT INTO APPLICATIONGROUP (GROUPKEY, GROUPNAME, DESCRIPTION) VALUES
	(2, 'RESIDENTIAL', 'Residential applications'),
	(3, 'COMMERCIAL', 'Commercial applications');

-- Planning (CDRProductFamily.Planning = 3) shows the asset field.
INSERT INTO TEMPLATESETUP (PRODUCTFAMILY, SHOWASSET) VALUES (3, 1);
