[Option]
ICBody = NX1
Client = Quaneno
