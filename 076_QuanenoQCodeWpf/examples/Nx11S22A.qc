[Option]
ICBody = Nx11S22A
Client = Quaneno
